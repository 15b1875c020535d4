// Stand-in for the application framework, which no registry serves: new log items for the current flow.
using System;
using System.Threading;
using Autodesk.Dorvanex.Diagnostics;

namespace Autodesk.Dorvanex.ApplicationServices
{
    public static class Context
    {
        private static readonly AsyncLocal<Guid?> _correlationId = new AsyncLocal<Guid?>();

        /// <summary>
        /// A new item with the time and the correlation id of this async flow, made on first use.
        /// </summary>
        public static LogItem GetNewLogItem()
        {
            if (_correlationId.Value == null)
            {
                _correlationId.Value = Guid.NewGuid();
            }

            var logItem = new LogItem();
            logItem.SetProperty("timestamp", DateTime.UtcNow);
            logItem.SetProperty("correlation_id", _correlationId.Value);
            return logItem;
        }
    }
}
