namespace BestHTTP.Logger
{
    /// <summary>
    /// Logging level enum. Server/request doesn't matter, only these have any meaning:
    ///     - All, everything from Information to Exception.
    ///     - Information, all logs with lower level than Information not prints. No warning and error
    ///       logs are written in this level.
    ///     - Warning, only warning, error and exception logs are written.
    ///     - Error, lower level logs are not written just error and exception.
    ///     - Exception, lower levels than Exceptions not printed.
    ///     - None, no logging.
    /// Logs with higher or equal level than the current Loglevel are printed.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// Lowest logging level. All logs are printed. Reserved for future use, not used at the moment.
        /// </summary>
        All,

        /// <summary>
        /// Only informations, warnings, errors and exceptions are logged. Reserved for future use, not used at the moment.
        /// </summary>
        Information,

        /// <summary>
        /// Only warning, errors and exceptions are logged. Default level.
        /// </summary>
        Warning,

        /// <summary>
        /// Only errors and exceptions are logged.
        /// </summary>
        Error,

        /// <summary>
        /// Only exceptions are logged.
        /// </summary>
        Exception,

        /// <summary>
        /// Suppress all logging.
        /// </summary>
        None
    }
}
