/*
 * Flush modes for the compressor, from None through Partial, Sync and Full to Finish.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum FlushType
    {
        None,       // the compression algorithm chooses when to emit output
        Partial,
        Sync,
        Full,
        Finish,
    }
}
