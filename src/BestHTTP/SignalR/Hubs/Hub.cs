/*
 * Callback signatures and the contract a SignalR hub exposes to its Connection. The connection
 * sends messages through Call and passes incoming server messages to OnMessage or OnMethod;
 * HasSentMessageId lets it find which hub sent a given invocation.
 */
using BestHTTP.Extensions;
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Receives the hub, the name of the client method being called, and its arguments.
    /// </summary>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
    /// <summary>
    /// Pairs the ClientMessage that was sent with the server's ResultMessage, so a reply can be
    /// matched to its request.
    /// </summary>
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);
    /// <summary>
    /// Pairs the ClientMessage that was sent with the FailureMessage returned for it.
    /// </summary>
    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);
    /// <summary>
    /// Gives the original ClientMessage along with an interim ProgressMessage sent before the final
    /// result.
    /// </summary>
    public delegate void OnMethodProgressDelegate(Hub hub, ClientMessage originialMessage, ProgressMessage progress);
    /// <summary>
    /// Receives the raw MethodCallMessage rather than a method name and unpacked arguments.
    /// </summary>
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);

    /// <summary>
    /// A hub bound to one Connection, which can be read and replaced through the settable property.
    /// </summary>
    public interface IHub
    {
        #region Properties

        Connection Connection { get; set; }

        #endregion

        #region Public Functions

        /// <summary>
        /// Sends a client message and returns a bool reporting the outcome to the caller.
        /// </summary>
        bool Call(ClientMessage msg);

        /// <summary>
        /// Hub asked the server to call a client method with the given signature. If the hub isn't connected than a local close action will be generated.
        /// </summary>
        /// <param name="msg"> Has to be a MethodCallMessage or a descendant, calling the OnMethod function! </param>
        void OnMethod(MethodCallMessage msg);

        /// <summary>
        /// This function called when a message received from the server.
        /// </summary>
        void OnMessage(IServerMessage msg);

        /// <summary>
        /// Close the hub. No more East, No more West..
        /// </summary>
        void Close();

        /// <summary>
        /// Tests a ulong id, the same type as IHubMessage.InvocationId, against the messages this
        /// hub has sent.
        /// </summary>
        bool HasSentMessageId(ulong id);

        #endregion
    }
}
