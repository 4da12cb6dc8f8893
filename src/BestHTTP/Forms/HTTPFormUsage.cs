namespace BestHTTP.Forms
{
    /// <summary>
    /// Enum type for choosing the proper form encoding, if a concrete HTTPForm instance doesn't choosed already in its constructor.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Depends on previously added fields, using this parameter you can override the automatic deceision.
        /// </summary>
        Automatic,

        /// <summary>
        /// <see cref="UrlEncodedForm"/>
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// <see cref="MultiPartForm"/>
        /// </summary>
        Multipart,

        /// <summary>
        /// <see cref="RawJsonForm"/>
        /// </summary>
        RawJSon,

        /// <summary>
        /// <see cref="UnityForm"/>
        /// </summary>
        Unity
    }
}
