/*
 * Receives the socket with a UInt16 close code and a message.
 */
using System;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
}
