namespace NorlaRen.Server
{
    /// <summary>
    /// Receives each formatted log message with its severity level.
    /// </summary>
    public delegate void LogWriterDelegate(LogLevel logLevel, string message);

    /// <summary>
    /// Receives each formatted log message.
    /// </summary>
    public delegate void LogMessageWriterDelegate(string message);
}
