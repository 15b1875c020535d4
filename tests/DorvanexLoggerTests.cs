/*
 * Checks the ILogger that AddDorvanexLogger builds over an initialized context, reading back the
 * file each test writes. Dictionary state is merged into the line, the category lands in
 * api_category and an exception in error_description. The first dictionary scope of the current
 * async flow overrides the state, sequence state becomes event_properties, string state writes
 * nothing, and IsEnabled follows Serilog's minimum level.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Xunit;

namespace Autodesk.Dorvanex.Diagnostics.Serilog.Tests
{
    /// <summary>
    /// Shares the xUnit collection with SerilogApplicationTests so these tests never run in
    /// parallel with them, since they all use Serilog's static logger.
    /// </summary>
    [Collection("Serilog")]
    public class DorvanexLoggerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own context and temp
        /// log file.
        /// </summary>
        private readonly ExecutionContext _context = new ExecutionContext();
        private readonly string _file;
        private readonly ILogger _logger;

        public DorvanexLoggerTests()
        {
            _file = Host.Initialize(_context);
            _logger = new LoggerFactory().AddDorvanexLogger(_context).CreateLogger("Orders");
        }

        private void Write<TState>(TState state, Exception exception = null) =>
            _logger.Log(LogLevel.Information, default(EventId), state, exception, (s, e) => s.ToString());

        [Fact]
        public void DictionaryStateWithExceptionIsWrittenWithCategoryAndError()
        {
            Write(new Dictionary<string, object> { ["order"] = "42" }, new InvalidOperationException("boom"));

            var line = Assert.Single(Host.JsonLines(_file));
            Assert.Equal("Orders", (string)line["api_category"]);
            Assert.Equal("42", (string)line["order"]);
            Assert.Contains("boom", (string)line["error_description"]);
        }

        [Fact]
        public void FirstDictionaryScopeIsAddedAndWinsOverTheState()
        {
            using (_logger.BeginScope(new Dictionary<string, object> { ["order"] = "scope" }))
            using (_logger.BeginScope(new Dictionary<string, object> { ["later"] = "scope" }))
            {
                Write(new Dictionary<string, object> { ["order"] = "state" });
            }

            // The outer scope's order replaces the state's value, and the inner scope is ignored,
            // so later is missing and the JObject indexer gives null.
            var line = Assert.Single(Host.JsonLines(_file));
            Assert.Equal("scope", (string)line["order"]);
            Assert.Null(line["later"]);
        }

        [Fact]
        public void ScopeBegunInAnotherFlowLeavesThisFlowsScope()
        {
            using (_logger.BeginScope(new Dictionary<string, object> { ["order"] = "mine" }))
            {
                // Suppressing flow keeps this flow's AsyncLocal values out of the Task.Run, so the
                // scope begun there belongs to another flow.
                using (System.Threading.ExecutionContext.SuppressFlow())
                {
                    Task.Run(() => _logger.BeginScope(new Dictionary<string, object> { ["order"] = "other" })).Wait();
                }
                Write(new Dictionary<string, object>());
            }

            Assert.Equal("mine", (string)Assert.Single(Host.JsonLines(_file))["order"]);
        }

        [Fact]
        public void SequenceStateIsWrittenAndStringStateIsDropped()
        {
            Write("dropped");
            Write(new[] { "a", "b" });

            var line = Assert.Single(Host.JsonLines(_file));
            Assert.Equal(new[] { "a", "b" }, line["event_properties"].Values<string>());
        }

        [Fact]
        public void IsEnabledFollowsSerilogsMinimumLevel()
        {
            // global:: is needed because Serilog alone would name the enclosing
            // Autodesk.Dorvanex.Diagnostics.Serilog namespace.
            global::Serilog.Log.Logger = new global::Serilog.LoggerConfiguration().MinimumLevel.Information().CreateLogger();

            Assert.False(_logger.IsEnabled(LogLevel.Trace));
            Assert.False(_logger.IsEnabled(LogLevel.Debug));
            Assert.True(_logger.IsEnabled(LogLevel.Information));
            Assert.True(_logger.IsEnabled(LogLevel.None));
            // A level outside the enum makes IsEnabled throw an AggregateException wrapping an
            // ArgumentOutOfRangeException.
            var error = Assert.Throws<AggregateException>(() => _logger.IsEnabled((LogLevel)42));
            Assert.IsType<ArgumentOutOfRangeException>(error.InnerException);
        }
    }
}
