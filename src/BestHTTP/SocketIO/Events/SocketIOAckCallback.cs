/*
 * Receives the socket, the acknowledged Packet and its arguments.
 */
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}
