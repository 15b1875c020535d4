/*
 * Turns a log message and an optional exception into one or more formatted strings.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.Dorvanex.Diagnostics.Serilog
{
    public interface ILogFormatter
    {
        IEnumerable<string> FormatLogMessage(object message, Exception exception);
    }
}
