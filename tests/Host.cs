using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Autodesk.Dorvanex.Diagnostics.Serilog.Tests
{
    /// <summary>
    /// Does the host's part for the tests: initializes the application into a fresh temp folder
    /// and reads back the file it writes.
    /// </summary>
    internal static class Host
    {
        public static string Initialize(ExecutionContext context)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            new SerilogApplication().Initialize(context, new Dictionary<string, object>
            {
                ["diagnostics.LogPath"] = path,
                ["diagnostics.LogFile"] = "test.log"
            });
            return Path.Combine(path, "test.log");
        }

        public static string[] Lines(string file)
        {
            global::Serilog.Log.CloseAndFlush();
            return File.ReadAllLines(file);
        }

        public static JObject[] JsonLines(string file) => Lines(file).Select(JObject.Parse).ToArray();
    }
}
