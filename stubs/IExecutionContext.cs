// Stand-in for the application framework, which no registry serves: what the host hands an application.
using Autodesk.Dorvanex.Diagnostics;
using Unity;

namespace Autodesk.Dorvanex
{
    public interface IExecutionContext
    {
        IUnityContainer Container { get; }

        ILog GetLogger();
    }
}
