/*
 * A WebSocket extension has two stages. First it adds its offer to the upgrade request and parses
 * the server's response. Then, for each frame, it adjusts the header byte from the incoming flag
 * and transforms the payload on send and on receive.
 */
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket.Extensions
{
    public interface IExtension
    {
        void AddNegotiation(HTTPRequest request);

        bool ParseNegotiation(WebSocketResponse resp);

        byte GetFrameHeader(WebSocketFrame writer, byte inFlag);

        byte[] Encode(WebSocketFrame writer);

        byte[] Decode(byte header, byte[] data);
    }
}
