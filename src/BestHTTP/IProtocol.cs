/*
 * A protocol whose pending events are processed through HandleEvents and which reports when it is
 * closed.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }
}
