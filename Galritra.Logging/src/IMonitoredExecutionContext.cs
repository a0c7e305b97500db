/*
 * Hands out monitored blocks that all share one correlation id, tagging each as a constructor or
 * method scope.
 */
using System;

namespace Galritra.Logging
{
    public interface IMonitoredExecutionContext
    {
        #region Properties

        Guid CorrelationId { get; }

        #endregion Properties

        #region Methods

        IMonitoredExecutionBlock MonitorConstructor<T>();

        IMonitoredExecutionBlock MonitorMethod<T>(string description);

        #endregion Methods
    }
}
