using System;
using System.Collections.Generic;
using System.Globalization;
using NLog;
using NLog.LayoutRenderers;

namespace Logging
{
    /// <summary>
    /// The driver's logger: messages by level, and scopes whose properties (DeviceId, Host,
    /// Channel) go with every message written inside them.
    /// </summary>
    public interface ILogger
    {
        void LogTrace(string message);

        void LogDebug(string message);

        void LogDebug(Exception exception);

        void LogDebug(string format, params object[] args);

        void LogInformation(string message);

        void LogInformation(Exception exception);

        void LogWarning(Exception exception);

        void LogWarning(string format, params object[] args);

        IDisposable BeginScope(Dictionary<string, object> properties);
    }

    /// <summary>
    /// Writes nothing; the logger until the NLog set-up has run.
    /// </summary>
    public class NullLogger : ILogger
    {
        public void LogTrace(string message)
        {
        }

        public void LogDebug(string message)
        {
        }

        public void LogDebug(Exception exception)
        {
        }

        public void LogDebug(string format, params object[] args)
        {
        }

        public void LogInformation(string message)
        {
        }

        public void LogInformation(Exception exception)
        {
        }

        public void LogWarning(Exception exception)
        {
        }

        public void LogWarning(string format, params object[] args)
        {
        }

        public IDisposable BeginScope(Dictionary<string, object> properties)
        {
            return new Scope();
        }

        private class Scope : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    /// <summary>
    /// Writes to an NLog logger; scope properties go to NLog's scope context, where ${mdlc}
    /// reads them.
    /// </summary>
    public class NLogLogger : ILogger
    {
        private readonly NLog.Logger _logger;

        private NLogLogger(NLog.Logger logger)
        {
            _logger = logger;
        }

        public static NLogLogger CreateLogger(string name)
        {
            return new NLogLogger(LogManager.GetLogger(name));
        }

        public void LogTrace(string message) => Write(LogLevel.Trace, null, message, null);

        public void LogDebug(string message) => Write(LogLevel.Debug, null, message, null);

        public void LogDebug(Exception exception) => Write(LogLevel.Debug, exception, exception?.Message, null);

        public void LogDebug(string format, params object[] args) => Write(LogLevel.Debug, null, format, args);

        public void LogInformation(string message) => Write(LogLevel.Info, null, message, null);

        public void LogInformation(Exception exception) => Write(LogLevel.Info, exception, exception?.Message, null);

        public void LogWarning(Exception exception) => Write(LogLevel.Warn, exception, exception?.Message, null);

        public void LogWarning(string format, params object[] args) => Write(LogLevel.Warn, null, format, args);

        public IDisposable BeginScope(Dictionary<string, object> properties)
        {
            return ScopeContext.PushProperties(properties);
        }

        private void Write(LogLevel level, Exception exception, string message, object[] args)
        {
            if (!_logger.IsEnabled(level))
            {
                return;
            }

            var logEvent = new LogEventInfo(level, _logger.Name, CultureInfo.InvariantCulture, message, args, exception);
            // The wrapper type is named so that the call site is the caller's frame, not this one.
            _logger.Log(typeof(NLogLogger), logEvent);
        }
    }

    /// <summary>
    /// "${stack}": the class and method that wrote the entry.
    /// </summary>
    [LayoutRenderer("stack")]
    public class StackLayoutRenderer : CallSiteLayoutRenderer
    {
    }
}
