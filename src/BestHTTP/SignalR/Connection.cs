/*
 * Connection states, transport kinds, protocol versions and the callback signatures a SignalR
 * Connection uses to report state changes, non-hub data, connect, close, errors and request
 * preparation.
 */
using BestHTTP.Cookies;
using BestHTTP.Extensions;
using BestHTTP.JSON;
using BestHTTP.Logger;
using BestHTTP.SignalR.Authentication;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.JsonEncoders;
using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Transports;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// Ordered from Initial through authentication, negotiation and connecting to Connected;
    /// Reconnecting and Closed follow.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }

    /// <summary>
    /// Transport choices, ordered WebSocket, ServerSentEvents, LongPoll.
    /// </summary>
    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll
    }

    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    public delegate void OnConnectedDelegate(Connection connection);
    public delegate void OnClosedDelegate(Connection connection);
    public delegate void OnErrorDelegate(Connection connection, string error);
    /// <summary>
    /// Receives each outgoing HTTPRequest together with its RequestTypes kind, before it is sent.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);

    /// <summary>
    /// Backed by a byte, so its underlying values are 0, 1 and 2 in declaration order.
    /// </summary>
    public enum ProtocolVersions: byte { Protocol_2_0, Protocol_2_1, Protocol_2_2 };
}
