/*
 * A hub message identified by an unsigned 64-bit invocation id.
 */
using System;

namespace BestHTTP.SignalR.Messages
{
    public interface IHubMessage
    {
        #region Properties

        UInt64 InvocationId { get; }

        #endregion
    }
}
