/*
 * Socket.IO transport states, from Connecting through Open to Closed or Paused.
 */
namespace BestHTTP.SocketIO.Transports
{
    /// <summary>
    /// Internal state for a transport.
    /// </summary>
    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }
}
