/*
 * Stands in for the BestHTTP library classes that src's BestHTTP delegate and interface declarations
 * name in their signatures. src makes no HTTP, SignalR, Socket.IO, server-sent-event or WebSocket
 * call and uses no member of these types, so they are empty: nothing here opens a connection.
 */
namespace BestHTTP
{
    public class HTTPRequest
    {
    }

    public class HTTPResponse
    {
    }

    internal class ConnectionBase
    {
    }
}

namespace BestHTTP.JSON
{
    // Imported by the game data files; nothing in it is used.
}

namespace BestHTTP.Cookies
{
    // Imported by SignalR/Connection.cs; nothing in it is used.
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource
    {
    }

    public class Message
    {
    }
}

namespace BestHTTP.SignalR
{
    public class Connection
    {
    }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider
    {
    }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub
    {
    }
}

namespace BestHTTP.SignalR.Messages
{
    public class ClientMessage
    {
    }

    public class FailureMessage
    {
    }

    public class MethodCallMessage
    {
    }

    public class ProgressMessage
    {
    }

    public class ResultMessage
    {
    }
}

namespace BestHTTP.SignalR.Transports
{
    public class TransportBase
    {
    }

    // Named by OnTransportStateChangedDelegate only; src uses none of its values.
    public enum TransportStates
    {
    }
}

namespace BestHTTP.SocketIO
{
    public class Socket
    {
    }

    public class Packet
    {
    }
}

namespace BestHTTP.WebSocket
{
    public class WebSocket
    {
    }

    public class WebSocketResponse
    {
    }
}

namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrame
    {
    }

    public class WebSocketFrameReader
    {
    }
}
