/*
 * Creates one DorvanexILogLogger per category, wrapping the ILog that the execution context's
 * GetLogger returns at that moment; Dispose has nothing to release.
 */
using Microsoft.Extensions.Logging;

namespace Autodesk.Dorvanex.Diagnostics.Serilog
{
    public sealed class DorvanexSerilogProvider : ILoggerProvider
    {
        private readonly IExecutionContext _executionContext;

        public DorvanexSerilogProvider(IExecutionContext executionContext)
        {
            _executionContext = executionContext;
        }

        public void Dispose()
        {
        }

        public ILogger CreateLogger(string categoryName)
        {
            return new DorvanexILogLogger(_executionContext.GetLogger(), categoryName);
        }
    }
}
