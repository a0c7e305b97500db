/*
 * Contract for a disposable monitored scope: creation reports entry, disposal reports exit, and in
 * between messages of several levels go to the endpoint and optionally to a TextWriter.
 * WithParameter, WithTiming and LogException return the block, so calls can be chained.
 */
using System;
using System.IO;

namespace Galritra.Logging
{
    public interface IMonitoredExecutionBlock : IDisposable
    {
        #region Properties

        long ElapsedTime { get; }

        #endregion Properties

        #region Methods

        void LogDebug(string message, TextWriter? textWriter = null);

        void LogError(string message, TextWriter? textWriter = null);

        IMonitoredExecutionBlock LogException(Exception ex, TextWriter? textWriter = null);

        void LogMessage(string message, TextWriter? textWriter = null);

        void LogVerbose(string message, TextWriter? textWriter = null);

        void LogWarning(string message, TextWriter? textWriter = null);

        IMonitoredExecutionBlock WithParameter(string name, object value);

        IMonitoredExecutionBlock WithTiming();

        #endregion Methods
    }
}
