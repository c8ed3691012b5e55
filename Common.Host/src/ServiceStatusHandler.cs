using System;
using System.Diagnostics;

namespace Common.Host
{
    /// <summary>
    /// Singleton (326 BootStrapper) that passes status changes on to the subscribers. A throwing
    /// subscriber is logged and does not keep the status from the others.
    /// </summary>
    public class ServiceStatusHandler : IServiceStatus
    {
        public event OnStopService OnStopServiceEvent;

        public event OnServiceStatusChanged OnServiceStatusChangedEvent;

        public void ServiceStatusChanged(ServiceStatus status)
        {
            Trace.TraceInformation($"ServiceStatusHandler: {status}");

            var handlers = OnServiceStatusChangedEvent;
            if (handlers == null)
            {
                return;
            }

            foreach (OnServiceStatusChanged handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(status);
                }
                catch (Exception e)
                {
                    Trace.TraceError($"ServiceStatusHandler: {handler.Method.Name} failed on {status}: {e.Message}");
                }
            }
        }

        /// <summary>
        /// Asks the host to stop the service (it subscribes to OnStopServiceEvent).
        /// </summary>
        public void StopService()
        {
            Trace.TraceInformation("ServiceStatusHandler: stop requested");
            OnStopServiceEvent?.Invoke();
        }
    }
}
