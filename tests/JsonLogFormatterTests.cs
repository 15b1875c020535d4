/*
 * Calls JsonLogFormatter.FormatLogMessage directly and parses each returned string as one JSON
 * object. An oversized LogItem carrying an error is split into two lines sharing
 * stack_correlation, with the error moved to the second. An exception gives its type name and its
 * Message under data, a dictionary is merged with its own timestamp kept, and a sequence becomes
 * event_properties with repeats removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Dorvanex.ApplicationServices;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Autodesk.Dorvanex.Diagnostics.Serilog.Tests
{
    public class JsonLogFormatterTests
    {
        private static JObject[] Format(object message, Exception exception = null) =>
            new JsonLogFormatter().FormatLogMessage(message, exception).Select(JObject.Parse).ToArray();

        /// <summary>
        /// A 3000-character payload is large enough to cause the split in the first test, yet the
        /// next test shows it stays whole when no error is attached.
        /// </summary>
        private static LogItem OversizedItem()
        {
            // The stub item already holds a timestamp and the correlation_id of this async flow.
            var item = Context.GetNewLogItem();
            item.SetProperty("payload", new string('x', 3000));
            return item;
        }

        [Fact]
        public void OversizedItemWithErrorIsSplitIntoTwoLinkedLines()
        {
            var item = OversizedItem();
            item.Error(new InvalidOperationException("boom"));

            var lines = Format(item);

            Assert.Equal(2, lines.Length);
            Assert.Equal("true", (string)lines[0]["truncated"]);
            // The truncated first line carries no error_description; the error text appears only
            // on the second line.
            Assert.Null(lines[0]["error_description"]);
            Assert.Equal((string)lines[0]["stack_correlation"], (string)lines[1]["stack_correlation"]);
            Assert.Contains("boom", (string)lines[1]["error_description"]);
            Assert.Equal(item.Properties["correlation_id"].ToString(), (string)lines[1]["correlation_id"]);
        }

        [Fact]
        public void OversizedItemWithoutErrorStaysWhole()
        {
            var line = Assert.Single(Format(OversizedItem()));

            Assert.Equal(3000, ((string)line["payload"]).Length);
            Assert.Null(line["truncated"]);
        }

        [Fact]
        public void ExceptionGivesItsTypeNameAndData()
        {
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (InvalidOperationException exception)
            {
                var line = Assert.Single(Format("failed", exception));

                Assert.Equal("InvalidOperationException", (string)line["exception"]);
                Assert.Equal("boom", (string)line["data"]["Message"]);
                Assert.Equal("failed", (string)line["message"]);
            }
        }

        [Fact]
        public void DictionaryIsMergedWithItsOwnTimestampWinning()
        {
            var line = Assert.Single(Format(new Dictionary<string, object> { ["timestamp"] = "then", ["user"] = "ann" }));

            Assert.Equal("then", (string)line["timestamp"]);
            Assert.Equal("ann", (string)line["user"]);
        }

        [Fact]
        public void SequenceBecomesEventPropertiesWithoutDuplicates()
        {
            // The repeated a is dropped and first-seen order is kept.
            var line = Assert.Single(Format(new[] { "a", "b", "a" }));

            Assert.Equal(new[] { "a", "b" }, line["event_properties"].Values<string>());
        }
    }
}
