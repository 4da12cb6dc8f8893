namespace BestHTTP.Authentication
{
    /// <summary>
    /// Various authentication types.
    /// </summary>
    public enum AuthenticationTypes { Unknown = 0, Basic, Digest }
}
