/*
 * Protocols the library tells apart, with Unknown as the default value 0.
 */
namespace BestHTTP
{
    public enum SupportedProtocols
    {
        Unknown,

        HTTP,
        WebSocket,
        ServerSentEvents
    }
}
