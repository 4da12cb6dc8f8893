namespace BestHTTP
{
    // Event for upload progress report
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}
