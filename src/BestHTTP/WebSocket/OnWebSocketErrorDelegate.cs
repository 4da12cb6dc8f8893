/*
 * Two error callbacks for a WebSocket: one takes an Exception, the other a reason string.
 */
using System;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);
}
