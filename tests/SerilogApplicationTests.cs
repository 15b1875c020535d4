/*
 * Tests SerilogApplication.Initialize: it registers one ILog under the name DorvanexDiagnostics
 * that writes JSON lines to LogPath/LogFile. It uses an ILogFormatter the host registered
 * beforehand, and it throws ArgumentException when either property is missing or blank.
 */
using System;
using System.Collections.Generic;
using Unity;
using Xunit;

namespace Autodesk.Dorvanex.Diagnostics.Serilog.Tests
{
    [Collection("Serilog")]
    public class SerilogApplicationTests
    {
        /// <summary>
        /// Returns a single non-JSON line, so the raw file shows that this formatter, not the JSON
        /// one, was used.
        /// </summary>
        private class HostFormatter : ILogFormatter
        {
            public IEnumerable<string> FormatLogMessage(object message, Exception exception) => new[] { "host " + message };
        }

        [Fact]
        public void Initialize_RegistersOneLogThatWritesToTheConfiguredFile()
        {
            var context = new ExecutionContext();
            var file = Host.Initialize(context);

            var log = context.GetLogger();
            // GetLogger resolves the same named registration, so both calls give one instance.
            Assert.Same(log, context.Container.Resolve<ILog>("DorvanexDiagnostics"));
            log.Info("started");

            Assert.Equal("started", (string)Assert.Single(Host.JsonLines(file))["message"]);
        }

        [Fact]
        public void Initialize_KeepsTheFormatterTheHostRegistered()
        {
            var context = new ExecutionContext();
            // Registered before Initialize, which must leave this registration in place.
            context.Container.RegisterInstance<ILogFormatter>(new HostFormatter());
            var file = Host.Initialize(context);

            context.GetLogger().Warn("started");

            Assert.Equal(new[] { "host started" }, Host.Lines(file));
        }

        /// <summary>
        /// A null argument leaves that key out of the properties, so both a missing key and a blank
        /// value are covered.
        /// </summary>
        [Theory]
        [InlineData(null, "/tmp")]
        [InlineData(" ", "/tmp")]
        [InlineData("test.log", null)]
        [InlineData("test.log", "")]
        public void Initialize_RequiresLogFileAndLogPath(string logFile, string logPath)
        {
            var properties = new Dictionary<string, object>();
            if (logFile != null)
            {
                properties["diagnostics.LogFile"] = logFile;
            }
            if (logPath != null)
            {
                properties["diagnostics.LogPath"] = logPath;
            }

            Assert.Throws<ArgumentException>(() => new SerilogApplication().Initialize(new ExecutionContext(), properties));
        }

        [Fact]
        public void Log_PlainAndFormatCallsWriteOneLineEachInOrder()
        {
            var context = new ExecutionContext();
            var file = Host.Initialize(context);

            var log = context.GetLogger();
            log.Error("plain");
            // Debug-level calls are written too, and the lines keep call order.
            log.DebugFormat("{0}-{1}", "formatted", 2);

            var lines = Host.JsonLines(file);
            Assert.Equal(new[] { "plain", "formatted-2" }, Array.ConvertAll(lines, line => (string)line["message"]));
        }
    }
}
