/*
 * Receives the event source and returns a bool that answers the retry callback.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate bool OnRetryDelegate(EventSource eventSource);
}
