/*
 * Implements ILog on top of Serilog's static logger. The enabled flags query Serilog.Log.Logger on
 * each read, so they follow whatever logger SerilogApplication.Initialize installed. Every write
 * method, whatever its level name, ends in WriteMessage, and the Format variants apply
 * string.Format first. The injected ILogFormatter then turns the message into strings, and each
 * string is written as a separate Serilog Debug event.
 */
using System;
using Serilog;

namespace Autodesk.Dorvanex.Diagnostics.Serilog
{
    public class Log : ILog
    {
        /// <summary>
        /// Resolved by the container, where SerilogApplication registers JsonLogFormatter unless
        /// another ILogFormatter is already registered.
        /// </summary>
        private readonly ILogFormatter _logFormatter;
        public Log(ILogFormatter logFormatter)
        {
            _logFormatter = logFormatter;
        }

        /// <summary>
        /// Once SerilogApplication.Initialize sets the minimum level to Debug, all five flags read
        /// true; before that, they reflect Serilog's default logger.
        /// </summary>
        public bool IsDebugEnabled => global::Serilog.Log.Logger.IsEnabled(global::Serilog.Events.LogEventLevel.Debug);
        public bool IsErrorEnabled => global::Serilog.Log.Logger.IsEnabled(global::Serilog.Events.LogEventLevel.Error);
        public bool IsFatalEnabled => global::Serilog.Log.Logger.IsEnabled(global::Serilog.Events.LogEventLevel.Fatal);
        public bool IsInfoEnabled => global::Serilog.Log.Logger.IsEnabled(global::Serilog.Events.LogEventLevel.Information);
        public bool IsWarnEnabled => global::Serilog.Log.Logger.IsEnabled(global::Serilog.Events.LogEventLevel.Warning);

        /// <summary>
        /// Overloads taking an exception pass it to the formatter, and JsonLogFormatter records its
        /// type name and properties.
        /// </summary>
        public void Debug(object message, Exception exception) => WriteMessage(message, exception);

        public void Debug(object message) => WriteMessage(message);

        /// <summary>
        /// The string is built before formatting. For example, DebugFormat("{0} of {1}", 2, 5)
        /// gives "2 of 5", which JsonLogFormatter stores under message beside a timestamp. A
        /// placeholder index beyond the arguments makes string.Format throw FormatException.
        /// </summary>
        public void DebugFormat(IFormatProvider provider, string format, params object[] args) => WriteMessage(string.Format(provider, format, args));

        public void DebugFormat(string format, object arg0, object arg1, object arg2) => WriteMessage(string.Format(format, arg0, arg1, arg2));

        public void DebugFormat(string format, object arg0, object arg1) => WriteMessage(string.Format(format, arg0, arg1));

        public void DebugFormat(string format, object arg0) => WriteMessage(string.Format(format, arg0));

        public void DebugFormat(string format, params object[] args) => WriteMessage(string.Format(format, args));

        /// <summary>
        /// Error, Fatal, Info and Warn and their Format variants run exactly as the Debug ones do;
        /// the method name changes nothing in the output.
        /// </summary>
        public void Error(object message, Exception exception) => WriteMessage(message, exception);

        public void Error(object message) => WriteMessage(message);

        public void ErrorFormat(IFormatProvider provider, string format, params object[] args) => WriteMessage(string.Format(provider, format, args));

        public void ErrorFormat(string format, object arg0, object arg1, object arg2) => WriteMessage(string.Format(format, arg0, arg1, arg2));

        public void ErrorFormat(string format, object arg0, object arg1) => WriteMessage(string.Format(format, arg0, arg1));

        public void ErrorFormat(string format, object arg0) => WriteMessage(string.Format(format, arg0));

        public void ErrorFormat(string format, params object[] args) => WriteMessage(string.Format(format, args));

        public void Fatal(object message, Exception exception) => WriteMessage(message, exception);

        public void Fatal(object message) => WriteMessage(message);

        public void FatalFormat(IFormatProvider provider, string format, params object[] args) => WriteMessage(string.Format(provider, format, args));

        public void FatalFormat(string format, object arg0, object arg1, object arg2) => WriteMessage(string.Format(format, arg0, arg1, arg2));

        public void FatalFormat(string format, object arg0, object arg1) => WriteMessage(string.Format(format, arg0, arg1));

        public void FatalFormat(string format, object arg0) => WriteMessage(string.Format(format, arg0));

        public void FatalFormat(string format, params object[] args) => WriteMessage(string.Format(format, args));

        public void Info(object message, Exception exception) => WriteMessage(message, exception);

        public void Info(object message) => WriteMessage(message);

        public void InfoFormat(IFormatProvider provider, string format, params object[] args) => WriteMessage(string.Format(provider, format, args));

        public void InfoFormat(string format, object arg0, object arg1, object arg2) => WriteMessage(string.Format(format, arg0, arg1, arg2));

        public void InfoFormat(string format, object arg0, object arg1) => WriteMessage(string.Format(format, arg0, arg1));

        public void InfoFormat(string format, object arg0) => WriteMessage(string.Format(format, arg0));

        public void InfoFormat(string format, params object[] args) => WriteMessage(string.Format(format, args));

        public void Warn(object message, Exception exception) => WriteMessage(message, exception);

        public void Warn(object message) => WriteMessage(message);

        public void WarnFormat(IFormatProvider provider, string format, params object[] args) => WriteMessage(string.Format(provider, format, args));

        public void WarnFormat(string format, object arg0, object arg1, object arg2) => WriteMessage(string.Format(format, arg0, arg1, arg2));

        public void WarnFormat(string format, object arg0, object arg1) => WriteMessage(string.Format(format, arg0, arg1));

        public void WarnFormat(string format, object arg0) => WriteMessage(string.Format(format, arg0));

        public void WarnFormat(string format, params object[] args) => WriteMessage(string.Format(format, args));

        /// <summary>
        /// Writes one Serilog event per string, so a truncated error item from JsonLogFormatter
        /// becomes two events.
        /// </summary>
        private void WriteMessage(object message, Exception ex)
        {
            foreach (var json in _logFormatter.FormatLogMessage(message, ex))
            {
                // The JSON travels as the jsonMessage property. The file sink's {Message:lj}
                // template renders string properties without quotes, so each file line is the raw
                // JSON.
                global::Serilog.Log.Logger.Debug("{jsonMessage}", json);
            }
        }

        /// <summary>
        /// Overloads that take only a message pass a null exception.
        /// </summary>
        private void WriteMessage(object message) => WriteMessage(message, null);
    }
}
