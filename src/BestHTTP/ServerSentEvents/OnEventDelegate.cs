/*
 * Receives the event source and a Message for an event.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
}
