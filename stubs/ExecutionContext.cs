// Stand-in for the framework's host, which no registry serves: a container of its own, and the log
// that SerilogApplication registers in it.
using Autodesk.Dorvanex.Diagnostics;
using Unity;

namespace Autodesk.Dorvanex
{
    public class ExecutionContext : IExecutionContext
    {
        public IUnityContainer Container { get; } = new UnityContainer();

        public ILog GetLogger() => Container.Resolve<ILog>("DorvanexDiagnostics");
    }
}
