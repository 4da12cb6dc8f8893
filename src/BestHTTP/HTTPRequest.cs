/*
 * Declares the callback that runs when an HTTPRequest finishes.
 */
using System;
using System.Runtime.CompilerServices;

using BestHTTP.Extensions;
using BestHTTP.Forms;
using BestHTTP.Logger;

namespace BestHTTP
{
    #region Delegate Declarations

    /// <summary>
    /// Receives the original request and its HTTPResponse.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    #endregion
}
