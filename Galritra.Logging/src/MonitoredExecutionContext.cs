/*
 * Creates monitored blocks bound to one correlation id and one logging endpoint. Constructor
 * scopes are logged at Debug with an "Initializing the T class" description. Method scopes are
 * logged at Message with "Executing the T.description method". Each block reads the id back from
 * this context on every log call.
 */
using System;

namespace Galritra.Logging
{
    internal sealed class MonitoredExecutionContext : IMonitoredExecutionContext
    {
        #region Fields

        private readonly ILoggingEndPoint loggingEndPoint;

        #endregion Fields

        #region Constructors

        public MonitoredExecutionContext(ILoggingEndPoint loggingEndPoint)
        {
            this.loggingEndPoint = loggingEndPoint;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Generated once per context instance. Since AddGalritraLogging registers the context as
        /// scoped, each scope gets its own id.
        /// </summary>
        public Guid CorrelationId { get; private set; } = Guid.NewGuid();

        #endregion Properties

        #region Methods

        public IMonitoredExecutionBlock MonitorConstructor<T>()
        {
            return CreateMonitoredExecutionBlock(LoggingEndPointLevel.Debug, string.Format("Initializing the {0} class", typeof(T)));
        }

        public IMonitoredExecutionBlock MonitorMethod<T>(string description)
        {
            // For example, MonitorMethod<App.Worker>("Run") yields "Executing the App.Worker.Run
            // method", since typeof(T) formats as the full type name.
            return CreateMonitoredExecutionBlock(string.Format("Executing the {0}.{1} method", typeof(T), description));
        }

        private IMonitoredExecutionBlock CreateMonitoredExecutionBlock(string description)
        {
            return CreateMonitoredExecutionBlock(LoggingEndPointLevel.Message, description);
        }

        private IMonitoredExecutionBlock CreateMonitoredExecutionBlock(LoggingEndPointLevel level, string description)
        {
            return new MonitoredExecutionBlock(level, this, loggingEndPoint, description);
        }

        #endregion Methods
    }
}
