/*
 * Reports a request's downloaded byte count next to its expected length, both as long.
 */
namespace BestHTTP
{
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);
}
