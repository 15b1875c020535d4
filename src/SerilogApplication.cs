/*
 * Sets up diagnostics logging from startup properties. It reads the log file name and folder,
 * installs a global Serilog file logger for the combined path, and registers the formatter and
 * ILog in the Unity container. It has to run before Log is used, because Log reads the global
 * Serilog logger.
 */
using System.Collections.Generic;
using System.IO;
using Unity;
using Unity.Lifetime;
using Serilog;
using Serilog.Events;

namespace Autodesk.Dorvanex.Diagnostics.Serilog
{
    public class SerilogApplication : IApplication
    {
        public void Initialize(IExecutionContext context, IDictionary<string, object> properties)
        {
            string diagnosticLogFile = string.Empty;
            // A missing key leaves the empty string for Guard.IsNullOrWhiteSpace to check, while a
            // present non-string value makes the cast throw InvalidCastException.
            if (properties.TryGetValue("diagnostics.LogFile", out object logFile))
            {
                diagnosticLogFile = (string)logFile;
            }

            Guard.IsNullOrWhiteSpace(diagnosticLogFile, nameof(diagnosticLogFile));

            string diagnosticLogPath = string.Empty;
            if (properties.TryGetValue("diagnostics.LogPath", out object logPath))
            {
                diagnosticLogPath = (string)logPath;
            }
            Guard.IsNullOrWhiteSpace(diagnosticLogPath, nameof(diagnosticLogPath));

            // The file rolls over at 10485760 bytes (10 × 1024 × 1024) and keeps at most two
            // files, and shared: true lets several processes write to it.
            global::Serilog.Log.Logger = new LoggerConfiguration().MinimumLevel.Debug()
                .WriteTo.File(Path.Combine(diagnosticLogPath, diagnosticLogFile),
                    restrictedToMinimumLevel: LogEventLevel.Verbose, outputTemplate: "{Message:lj}{NewLine}",
                    fileSizeLimitBytes: 10485760, shared: true, rollOnFileSizeLimit: true, retainedFileCountLimit: 2)
                .CreateLogger();

            if (!context.Container.IsRegistered<ILogFormatter>())
            {
                // Default is JSON, as it is the correct format for elastic search
                context.Container.RegisterType<ILogFormatter, JsonLogFormatter>();
            }

            // ContainerControlledLifetimeManager makes the container reuse one Log instance.
            // Because the registration is named, ILog has to be resolved under that name to get
            // it.
            context.Container.RegisterType<ILog, Log>("DorvanexDiagnostics", new ContainerControlledLifetimeManager());
        }
    }
}
