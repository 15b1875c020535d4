/*
 * Serializes log messages to JSON strings with Newtonsoft.Json. A LogItem is written from its
 * CompleteProperties. When that JSON is longer than 3000 characters and has an error_description,
 * the description moves into a second record linked by a shared stack_correlation GUID. Any other
 * message becomes a dictionary holding a UTC timestamp, the exception's type name and a snapshot
 * of its properties if there is one, and the message content added by AddMessageObjectProperties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Autodesk.Dorvanex.Diagnostics.Serilog
{
    public class JsonLogFormatter : ILogFormatter
    {
        public IEnumerable<string> FormatLogMessage(object message, Exception exception)
        {
            string json;
            string truncatedException = null;
            var item = message as LogItem;

            if (!(item is null))
            {
                json = JsonConvert.SerializeObject(item.CompleteProperties);

                // The limit counts characters of the serialized string. For example, a
                // 5000-character item with an error_description yields two records: the item
                // marked truncated, and one holding only the description, correlation id and error
                // facet.
                if (json.Length > 3000)
                {
                    // Handles the exception header since that is usually the main thing we are trying to see in the logs

                    if (item.CompleteProperties.TryGetValue("error_description", out object errorValue))
                    {
                        var stackCorrelation = Guid.NewGuid();
                        // These writes change the LogItem passed in, so the caller's item keeps
                        // truncated and stack_correlation afterwards.
                        item.Properties["truncated"] = "true";
                        item.Properties["stack_correlation"] = stackCorrelation;

                        var errorData = new LogItem();
                        errorData.Properties["stack_correlation"] = stackCorrelation;
                        // If there is no correlation_id, TryGetValue leaves correlationValue null
                        // and the error record carries null under that key.
                        item.CompleteProperties.TryGetValue("correlation_id", out object correlationValue);
                        errorData.Properties["correlation_id"] = correlationValue;
                        errorData.AddIncludedFacet("error");
                        errorData.Properties["error_description"] = item.Properties["error_description"];
                        truncatedException = JsonConvert.SerializeObject(errorData.CompleteProperties);

                        ((IDictionary<string, object>)item.Properties).Remove("error_description");
                    }
                }

                // Serializing again makes the main record reflect the removal and the new fields;
                // items under the limit are simply serialized twice.
                json = JsonConvert.SerializeObject(item.CompleteProperties);
            }
            else
            {
                var data = new Dictionary<string, object>
                {
                    [Keys.Timestamp] = DateTime.UtcNow
                };

                // An exception passed as the message takes precedence over the exception argument.
                var ex = message as Exception ?? exception;
                if (ex != null)
                {
                    // Only the short type name is kept, for example InvalidOperationException
                    // without its namespace.
                    data[Keys.Exception] = ex.GetType().Name;
                    data[Keys.Data] = GetLogData(ex);
                }

                AddMessageObjectProperties(message, data);

                json = JsonConvert.SerializeObject(data);
            }

            if (truncatedException != null)
            {
                return new[] { json, truncatedException };
            }

            return new[] { json };
        }

        #region Private Methods

        /// <summary>
        /// Returns strings and value types as they are and snapshots other objects one level deep.
        /// Dictionary entries are keyed by Key.ToString(), and other objects contribute their
        /// TypeDescriptor properties. For example, new { Id = 3 } becomes {"Id": 3}, and nested
        /// values are not expanded.
        /// </summary>
        private object GetLogData(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string || value.GetType().IsValueType || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }

            var dict = new Dictionary<string, object>();

            if (value is IDictionary d)
            {
                foreach (DictionaryEntry kvp in d)
                {
                    dict[kvp.Key.ToString()] = kvp.Value;
                }
            }
            else
            {
                foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(value))
                {
                    dict[prop.Name] = prop.GetValue(value);
                }
            }

            return dict;
        }

        /// <summary>
        /// Dictionary entries merge at the top level and overwrite timestamp, exception or data if
        /// the message uses the same names.
        /// </summary>
        private void AddMessageObjectProperties(object message, Dictionary<string, object> dict)
        {
            if (message == null)
            {
                return;
            }

            if (message is IDictionary d)
            {
                foreach (DictionaryEntry kvp in d)
                {
                    dict[kvp.Key.ToString()] = kvp.Value;
                }
            }
            else if (message is IEnumerable en && !(message is string))
            {
                // As in the logger, a non-string sequence becomes a set under event_properties.
                var messageHashSet = new HashSet<object>();
                foreach (var element in en)
                {
                    messageHashSet.Add(element);
                }

                dict[Keys.EventProperties] = messageHashSet;
            }
            else
            {
                // Strings, including those built by Log's Format methods, land here unchanged
                // under message.
                dict[Keys.Message] = GetLogData(message);
            }
        }

        #endregion
    }
}
