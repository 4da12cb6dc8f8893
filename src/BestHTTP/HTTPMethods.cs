namespace BestHTTP
{
    /// <summary>
    /// HTTP Request types
    /// </summary>
    public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch, Merge }
}
