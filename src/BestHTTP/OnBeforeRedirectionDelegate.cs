/*
 * Given the original request, its response and the target Uri; returns a bool that answers the
 * callback.
 */
using System;

namespace BestHTTP
{
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
}
