/*
 * Receives the event source with its previous and new States.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}
