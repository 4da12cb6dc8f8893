/*
 * Pluggable JSON codec for SignalR: Encode turns any object into a string, and DecodeMessage
 * parses a message into a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace BestHTTP.SignalR.JsonEncoders
{
    public interface IJsonEncoder
    {
        #region Public Functions

        string Encode(object obj);
        IDictionary<string, object> DecodeMessage(string json);

        #endregion
    }
}
