/*
 * Called with the request before its headers are sent.
 */
namespace BestHTTP
{
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
}
