namespace NorlaRen.Server
{
    /// <summary>
    /// Severity of a log message, in rising verbosity. The numbers are the ones the native module
    /// passes to its log callback.
    /// </summary>
    public enum LogLevel
    {
        Error,
        Warning,
        Debug
    }
}
