/*
 * Runs the example host: it initializes SerilogApplication with args[0] as the log folder and
 * args[1] as the file name. It then writes each further argument twice, once through the context's
 * ILog and once through an ILogger, and flushes Serilog before exiting.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Dorvanex.Diagnostics.Serilog;
using Microsoft.Extensions.Logging;

namespace Autodesk.Dorvanex.Example
{
    /// <summary>
    /// Does the host's part: initializes the application, then writes each message through the
    /// ILog and through an ILogger.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var context = new ExecutionContext();
            new SerilogApplication().Initialize(context, new Dictionary<string, object>
            {
                ["diagnostics.LogPath"] = args[0],
                ["diagnostics.LogFile"] = args[1]
            });

            var log = context.GetLogger();
            var logger = new LoggerFactory().AddDorvanexLogger(context).CreateLogger("Example");
            foreach (var message in args.Skip(2))
            {
                log.Info(message);
                logger.Log(LogLevel.Information, default(EventId), new Dictionary<string, object> { ["message"] = message }, null, (state, exception) => message);
            }

            // Flushes and closes Serilog's static logger so the buffered lines reach the file
            // before the process ends.
            Serilog.Log.CloseAndFlush();
        }
    }
}
