using System;
using System.IO;
using System.Text;
using System.Threading;

namespace NorlaRen.Server
{
    /// <summary>
    /// Process-wide logger. All settings are static, so changing them affects every caller,
    /// including messages relayed from the native module.
    /// </summary>
    public static class Log
    {
        private static LogWriterDelegate doWrite;

        private static StringBuilder stringBuilder = new StringBuilder(256);
        private static Mutex stringBuilderMutex   = new Mutex();
 
        /// <summary>
        /// Gets or sets the minimum log level required to generate an output message.
        /// </summary>
        public static LogLevel Level { get; set; }

        /// <summary>
        /// Gets or sets the prefix included in log messages.
        /// </summary>
        public static string Prefix { get; set; }

        /// <summary>
        /// Gets or sets the format used to write the current UTC timestamp.
        /// </summary>
        public static string TimestampFormat { get; set; }

        /// <summary>
        /// Starts with a no-op writer so doWrite is never null and WriteLine can call it
        /// unconditionally.
        /// </summary>
        static Log()
        {
            Level = LogLevel.Warning;
            Prefix = "[AC Server] ";
            TimestampFormat = "G";
            SetOut((LogWriterDelegate)null);
        }

        /// <summary>
        /// Sets a TextWriter to receive output messages.
        /// </summary>
        /// <param name='writer'>
        /// A TextWriter to receive output messages, or null to clear.
        /// </param>
        public static void SetOut(TextWriter writer)
        {
            // Binds TextWriter.WriteLine(string), so the writer gets only the formatted text and
            // never the level.
            SetOut(writer != null ? new LogMessageWriterDelegate(writer.WriteLine) : null);
        }

        /// <summary>
        /// Sets a delegate to receive output messages.
        /// </summary>
        /// <param name='doWrite'>
        /// A delegate to receive output messages, or null to clear.
        /// </param>
        public static void SetOut(LogMessageWriterDelegate doWrite)
        {
            if (doWrite == null)
            {
                SetOut((LogWriterDelegate)null);
                return;
            }
 
            // Wraps the single-argument delegate and discards the level.
            SetOut(delegate(LogLevel logLevel, string message) {
                doWrite(message);
            });
        }

        /// <summary>
        /// Sets a delegate to receive output messages.
        /// Message severity level is given by LogLevel.
        /// </summary>
        /// <param name='doWrite'>
        /// A delegate to receive output messages, or null to clear.
        /// </param>
        public static void SetOut(LogWriterDelegate doWrite)
        {
            // Called with doWrite() as null will cause logging to no-op.
            Log.doWrite = (doWrite != null ? doWrite : delegate(LogLevel lvl, string msg) {});
        }

        /// <summary>
        /// Higher LogLevel values are more verbose. A message passes only when its level is at or
        /// below Level.
        /// </summary>
        internal static void WriteLine(LogLevel logLevel, string message)
        {
            // Ignore any messages above the LogLevel
            if (logLevel > Level)
                return;

            // The shared builder is not thread-safe, so the mutex serializes formatting across
            // threads.
            string builderStr;
            stringBuilderMutex.WaitOne();
            try
            {
                if (!String.IsNullOrEmpty(TimestampFormat))
                {
                    stringBuilder.Append(DateTime.UtcNow.ToString(TimestampFormat));
                    stringBuilder.Append(' ');
                    // Prefix ends in a space by default, so output reads "[AC Server]  [Warning]
                    // message" with two spaces.
                    stringBuilder.Append(Log.Prefix);
                    stringBuilder.Append(" [");
                    stringBuilder.Append(logLevel);
                    stringBuilder.Append("] ");
                }
                else
                {
                    stringBuilder.Append(Log.Prefix);
                    stringBuilder.Append(" [");
                    stringBuilder.Append(logLevel);
                    stringBuilder.Append("] ");
                }

                stringBuilder.Append(message);
                builderStr = stringBuilder.ToString();
            }
            finally
            {
                // Reset before release, also when formatting throws, so the next caller starts
                // from an empty builder.
                stringBuilder.Length = 0;
                stringBuilderMutex.ReleaseMutex();
            }

            // Called after the mutex is released, so a slow writer does not hold up formatting on
            // other threads.
            doWrite(logLevel, builderStr);
        }

        /// <summary>
        /// Writes a message followed by the messages of the exception and its
        /// inner exceptions and, optionally, the stack trace.
        /// </summary>
        /// <param name="logLevel">The severity level of the message.</param>
        /// <param name="message">The message to write first.</param>
        /// <param name="e">The exception to describe.</param>
        /// <param name="includeStack">Whether to append the stack trace.</param>
        internal static void WriteException(LogLevel logLevel, string message, Exception e, bool includeStack = true)
        {
            var builder = new StringBuilder(message);
            var error = e;

            // Each exception in the inner chain gets its own line. A null e leaves only the
            // message.
            for (; e != null; e = e.InnerException)
            {
                builder.Append("\n:: " + e.GetType().Name + " :: " + e.Message);
            }
                
            if (includeStack && error != null)
            {
                // Only the outermost exception's stack trace is written.
                builder.Append("\n" + error.StackTrace);
            }

            WriteLine(logLevel, builder.ToString());
        }
    }
}
