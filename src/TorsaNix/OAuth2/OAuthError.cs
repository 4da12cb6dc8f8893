/*
 * Adds an OAuth error_description field to the WebError payload.
 */
using System;
using TorsaNix.Web;
using UnityEngine;
using UnityEngine.Scripting;

namespace TorsaNix.OAuth2
{
    [Serializable]
    public class OAuthError : WebError
    {
        public string error_description;
    }
}
