/*
 * Internal reasons for retrying a request: none, reconnect, authenticate or proxy authenticate.
 */
namespace BestHTTP
{
    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
