// Stand-in for the application framework, which no registry serves: an application the host loads.
using System.Collections.Generic;

namespace Autodesk.Dorvanex
{
    public interface IApplication
    {
        void Initialize(IExecutionContext context, IDictionary<string, object> properties);
    }
}
