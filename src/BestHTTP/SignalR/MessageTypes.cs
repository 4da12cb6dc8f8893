/*
 * Kinds of SignalR server message, from keep-alive and data to result, failure, method call and
 * progress.
 */
namespace BestHTTP.SignalR
{
    public enum MessageTypes
    {
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress
    }
}
