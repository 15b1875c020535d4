/*
 * Adds a DorvanexSerilogProvider built from the execution context to the factory, then returns
 * that same factory so calls can be chained.
 */
using Microsoft.Extensions.Logging;

namespace Autodesk.Dorvanex.Diagnostics.Serilog
{
    public static class ILoggerFactorySerilogExtensions
    {
        public static ILoggerFactory AddDorvanexLogger(this ILoggerFactory factory, IExecutionContext executionContext)
        {
            factory.AddProvider(new DorvanexSerilogProvider(executionContext));
            return factory;
        }
    }
}
