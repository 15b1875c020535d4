/*
 * Property names used by the JSON formatter for its fields and by the logger for the
 * event_properties entry. They are static readonly strings rather than constants, so callers read
 * their values at run time.
 */
namespace Autodesk.Dorvanex.Diagnostics.Serilog
{
    public static class Keys
    {
        public static readonly string Data = "data";
        public static readonly string DiagnosticsLogName = "DiagnosticsLogName";
        public static readonly string DiagnosticsLogPath = "DiagnosticsLogPath";
        public static readonly string Exception = "exception";
        public static readonly string Level = "level";
        public static readonly string Logger = "logger";
        public static readonly string Message = "message";
        public static readonly string Timestamp = "timestamp";
        public static readonly string EventProperties = "event_properties";
    }
}
