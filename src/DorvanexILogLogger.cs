/*
 * Adapts Microsoft.Extensions.Logging calls onto an ILog. Each Log call is first checked by
 * IsEnabled, which maps the LogLevel onto the ILog's level flags. The state is then turned into a
 * log item by BuildLogItemFromState and passed to the ILog's Debug method. A dictionary scope
 * stored by BeginScope lives in an AsyncLocal on this logger instance, and its entries are added
 * to every item built later in the same async flow.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace Autodesk.Dorvanex.Diagnostics.Serilog
{
    public class DorvanexILogLogger : ILogger
    {
        #region Private member variables

        private readonly ILog _log;
        private readonly string _categoryName;
        /// <summary>
        /// Holds the first Dictionary&lt;string, object&gt; scope begun in the current async flow,
        /// and stays null until one is begun.
        /// </summary>
        private readonly AsyncLocal<Dictionary<string, object>> _currentScope = new AsyncLocal<Dictionary<string, object>>();

        #endregion

        #region Constructors

        public DorvanexILogLogger(ILog log)
        {
            _log = log;
        }

        public DorvanexILogLogger(ILog log, string categoryName) : this(log)
        {
            _categoryName = categoryName;
        }

        #endregion

        #region ILogger

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            object message = state;
            // Each key of a dictionary state becomes an item property; for example, {"user": 7}
            // gives a property user = 7 beside the category.
            if (state is IDictionary<string, object> logMessage)
            {
                message = BuildLogItemFromState(exception, logMessage);
            }
            else if (state is IEnumerable messageList && !(state is String))
            {
                // Other sequences are copied into a set stored under event_properties, equal
                // elements collapse into one, and their order is not kept. The key/value list
                // passed by the LogInformation-style extension methods is one such sequence.
                var messageHashSet = new HashSet<object>();
                foreach (var element in messageList)
                {
                    messageHashSet.Add(element);
                }

                var messageMap = new Dictionary<string, object>
                {
                    [Keys.EventProperties] = messageHashSet
                };
                message = BuildLogItemFromState(exception, messageMap);
            }
            else
            {
                // Plain strings and other scalar states end here and produce no output.
                return;
            }

            if (message == null && exception == null)
            {
                return;
            }

            // Every enabled level, Critical included, is written through _log.Debug; the level
            // only decides whether anything is written.
            _log.Debug(message);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Critical:
                    return _log.IsFatalEnabled;

                case LogLevel.Debug:
                case LogLevel.Trace:
                    return _log.IsDebugEnabled;

                case LogLevel.Error:
                    return _log.IsErrorEnabled;

                case LogLevel.Information:
                case LogLevel.None:
                    return _log.IsInfoEnabled;

                case LogLevel.Warning:
                    return _log.IsWarnEnabled;

                default:
                    throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
            }
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            // Only the first scope in a flow is kept, and later calls leave it alone. A state that
            // is not a Dictionary<string, object> stores null through the as cast.
            if (_currentScope.Value == null)
            {
                _currentScope.Value = state as Dictionary<string, object>;
            }

            // A using block accepts this null, so ending the block does not clear the stored
            // scope.
            return null;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Fills the item in a fixed order: category, message entries, scope entries, then the
        /// exception. For a key present in both maps, the scope value is set last.
        /// </summary>
        private object BuildLogItemFromState(Exception exception, IDictionary<string, object> messageMap)
        {
            // Get new log item from execution context
            var logItem = Autodesk.Dorvanex.ApplicationServices.Context.GetNewLogItem();
            logItem.SetApiCategory(_categoryName);

            // Iterate over messages and add properties to log item
            foreach (var key in messageMap.Keys)
            {
                logItem.SetProperty(key, messageMap[key]);
            }

            // Iterate over scoped items and add properties to log item
            if (_currentScope.Value != null)
            {
                Dictionary<string, object> scope = _currentScope.Value;
                foreach (var key in scope.Keys)
                {
                    logItem.SetProperty(key, scope[key]);
                }
            }

            if (exception != null)
            {
                logItem.Error(exception);
            }

            return logItem;
        }
        #endregion
    }
}
