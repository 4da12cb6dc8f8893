/*
 * Names the three zlib-family stream formats: zlib, raw deflate and gzip. Each member is given an
 * explicit integer value.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }
}
