/*
 * Lifecycle of a server-sent events source, from Initial to Closed, including a Retrying state.
 */
namespace BestHTTP.ServerSentEvents
{
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }
}
