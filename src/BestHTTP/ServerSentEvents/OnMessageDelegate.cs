/*
 * Receives the event source and the received Message.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
}
