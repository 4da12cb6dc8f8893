namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    ///    Describes how to tune the <see cref="Deflater"/>  compression algorithm.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        ///  The default strategy is probably the best for normal data.
        /// </summary>
        Default,

        /// <summary>
        ///  The Filtered strategy is intended for data which is
        ///  generated from a filter or predictor.  By this definition, filtered data
        ///  consists mostly of small values with a somewhat random distribution.  In
        ///  this case, the compression algorithm is tuned to compress them better.
        ///  The effect of Filtered is to force more Huffman coding and less string
        ///  matching; it is a half-step between Default and <c>HuffmanOnly</c>.
        /// </summary>
        Filtered,

        /// <summary>
        ///  Using HuffmanOnly will force the compressor to do Huffman encoding only,
        ///  with no string matching.
        /// </summary>
        HuffmanOnly
    }
}
