/*
 * Defines a three-level logger interface and one implementation that writes lines through
 * System.Diagnostics.Trace, naming each logger after the full type name of the object it was
 * requested for. LoggerManager is one shared instance, but it creates a new logger on each
 * request. MethodLogger writes a start line when constructed and an end line with its Result when
 * disposed, so it fits a using block around a method body; Result appears empty in that line
 * unless it was set.
 */
using System;
using System.Diagnostics;

namespace Welbetor.IA.iPCS.ChronusENG.Log
{
    /// <summary>
    /// ロガー
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Info(string message);

        void Error(string message, Exception exception);
    }

    /// <summary>
    /// Hands out loggers named after their owner's type.
    /// </summary>
    public class LoggerManager
    {
        private static readonly LoggerManager instance = new LoggerManager();

        public static LoggerManager Instance
        {
            get { return LoggerManager.instance; }
        }

        public ILogger GetLoggerByObject(object obj)
        {
            // obj must not be null, because GetType on null throws a NullReferenceException.
            return new TraceLogger(obj.GetType().FullName);
        }
    }

    /// <summary>
    /// Writes through System.Diagnostics.Trace.
    /// </summary>
    internal class TraceLogger : ILogger
    {
        private string name;

        public TraceLogger(string name)
        {
            this.name = name;
        }

        public void Debug(string message)
        {
            this.Write("DEBUG", message);
        }

        public void Info(string message)
        {
            this.Write("INFO", message);
        }

        public void Error(string message, Exception exception)
        {
            // The exception goes on the next line through its ToString, which includes its type,
            // message and stack trace.
            this.Write("ERROR", string.Format("{0}{1}{2}", message, Environment.NewLine, exception));
        }

        private void Write(string level, string message)
        {
            // The "s" format gives a sortable local time, and it is followed by the level, the
            // logger's type name and the message.
            Trace.WriteLine(string.Format("{0:s} {1} {2}: {3}", DateTime.Now, level, this.name, message));
        }
    }

    /// <summary>
    /// Logs the start of a method and, when disposed, its end with the Result text.
    /// </summary>
    public class MethodLogger : IDisposable
    {
        private ILogger logger;
        private string host;
        private string methodName;

        public string Result { get; set; }

        public MethodLogger(ILogger logger, string host, string methodName)
        {
            this.logger = logger;
            this.host = host;
            this.methodName = methodName;
            this.logger.Info(string.Format("Start {0} ({1})", methodName, host));
        }

        public void Dispose()
        {
            this.logger.Info(string.Format("End {0} ({1}) Result:{2}", this.methodName, this.host, this.Result));
        }
    }
}
