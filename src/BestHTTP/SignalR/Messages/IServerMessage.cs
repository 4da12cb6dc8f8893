/*
 * A server message that reports its MessageTypes kind and fills itself from already-decoded data
 * through Parse.
 */
namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
        #region Properties

        MessageTypes Type { get; }

        #endregion

        #region Public Functions

        void Parse(object data);

        #endregion
    }
}
