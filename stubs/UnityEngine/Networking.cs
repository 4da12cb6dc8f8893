// Part of the plain stand-in for the Unity engine (UnityWebRequest and WWW; the stand-in is offline and sends nothing).
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    // Application.internetReachability is NotReachable: every request completes at once with a connection
    // error and response code 0; nothing leaves the process.
    public class UnityWebRequest : IDisposable
    {
        private bool m_Done;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public bool isDone
        {
            get { return m_Done; }
        }

        public bool isNetworkError
        {
            get { return error != null; }
        }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Done = true;
            responseCode = 0;
            error = "Cannot resolve destination host (offline)";
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        }

        public void Dispose()
        {
        }
    }
}
