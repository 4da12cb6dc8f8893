using System.Collections.Generic;

namespace BestHTTP
{
    /// <summary>
    /// Callback for header value enumeration. For two reasons: don't allocate memory, and SPEED :)
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
}
