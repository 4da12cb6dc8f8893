/*
 * Stands in for the TorsaNix web layer's error reply (TorsaNix.Web.WebError), the base of OAuthError
 * and ApiResponseError. No member of it is used.
 */
using System;

namespace TorsaNix.Web
{
    [Serializable]
    public class WebError
    {
    }
}
