namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    ///   Describes whether to compress as data is written
    ///   into a ZlibStream, or to decompress as data is read out from a ZlidStream.
    /// </summary>
    ///
    /// <seealso cref="ZlibStream"/>
    /// <seealso cref="GZipStream"/>
    /// <seealso cref="DeflateStream"/>
    public enum CompressionMode
    {
        /// <summary>
        ///   Used to specify that data is to be compressed as data is written in.
        /// </summary>
        Compress,

        /// <summary>
        ///   Used to specify that data is to be decompressed as data is read out.
        /// </summary>
        Decompress,
    }
}
