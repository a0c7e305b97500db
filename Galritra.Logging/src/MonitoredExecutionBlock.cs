/*
 * Implements a monitored scope that reports entry to the logging endpoint as soon as it is
 * constructed and reports exit when it is disposed, tagging each line with the owning context's
 * correlation id. Between those points, the Log methods forward text to the endpoint and, if a
 * TextWriter is given, also write a shorter line to it. After disposal they do nothing. Timing is
 * opt-in through WithTiming, and the exit line then carries the elapsed milliseconds.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Galritra.Logging
{
    internal sealed class MonitoredExecutionBlock : IMonitoredExecutionBlock
    {
        private readonly string description;
        private readonly IMonitoredExecutionContext executionContext;
        private readonly ILoggingEndPoint loggingEndPoint;
        /// <summary>
        /// Chosen by the creating context and reused for enter, leave, LogMessage and WithParameter
        /// entries.
        /// </summary>
        private readonly LoggingEndPointLevel loggingEndPointLevel;
        /// <summary>
        /// Set once by Dispose. It silences the Log methods and makes the enter/leave text include
        /// elapsed time.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Null until WithTiming runs. ElapsedTime and the exit text treat null as no timing.
        /// </summary>
        private Stopwatch? stopwatch;

        #region Constructors

        /// <summary>
        /// Defaults to Verbose. MonitoredExecutionContext uses the other constructor with an
        /// explicit level.
        /// </summary>
        internal MonitoredExecutionBlock(IMonitoredExecutionContext executionContext, ILoggingEndPoint loggingEndPoint, string description)
                    : this(LoggingEndPointLevel.Verbose, executionContext, loggingEndPoint, description)
        {
        }

        internal MonitoredExecutionBlock(LoggingEndPointLevel level, IMonitoredExecutionContext executionContext, ILoggingEndPoint loggingEndPoint, string description)
        {
            this.executionContext = executionContext;
            this.loggingEndPoint = loggingEndPoint;
            this.description = description;
            loggingEndPointLevel = level;

            // Entry is reported during construction, so creating a block emits an enter call even
            // if it is never used. Because disposed is still false here, the entry text carries no
            // elapsed time.
            this.loggingEndPoint.EnterMethod(level, GetEnterLeaveMethodName());
        }

        #endregion Constructors

        #region Destructors

        ~MonitoredExecutionBlock()
        {
            // The finalizer path only marks the block disposed. LeaveMethod runs only from an
            // explicit Dispose, so an undisposed block never reports its exit.
            Dispose(false);
        }

        #endregion Destructors

        #region Properties
        public long ElapsedTime
        {
            // Zero when WithTiming was never called. After Dispose the stopwatch is stopped, so
            // the value stays fixed.
            get { return stopwatch?.ElapsedMilliseconds ?? 0; }
        }


        #endregion Properties

        #region Methods
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void LogDebug(string message, TextWriter? textWriter = null)
        {
            // Every Log method skips both the endpoint and the writer once the block is disposed.
            if (!disposed)
            {
                loggingEndPoint.LogMessage(LoggingEndPointLevel.Debug, string.Format("With error '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                if (textWriter != null)
                {
                    textWriter.WriteLine(string.Format("Error: '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                }
            }
        }

        public void LogError(string message, TextWriter? textWriter = null)
        {
            if (!disposed)
            {
                loggingEndPoint.LogError(string.Format("With error '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                if (textWriter != null)
                {
                    textWriter.WriteLine(string.Format("Error: '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                }
            }
        }

        public IMonitoredExecutionBlock LogException(Exception ex, TextWriter? textWriter = null)
        {
            if (!disposed)
            {
                loggingEndPoint.LogException(ex, string.Format("With exception '{0}' with message '{1}' (Correlation Id = {2})", ex.GetType(), ex.Message, executionContext.CorrelationId));
                if (textWriter != null)
                {
                    textWriter.WriteLine(string.Format("Exception: '{0}' with message '{1}' (Correlation Id = {2})", ex.GetType(), ex.Message, executionContext.CorrelationId));
                }
            }
            return this;
        }

        public void LogMessage(string message, TextWriter? textWriter = null)
        {
            if (!disposed)
            {
                // Unlike LogError and LogWarning, which use dedicated endpoint calls, this uses
                // the block's own level: Message for MonitorMethod blocks and Debug for
                // MonitorConstructor blocks.
                loggingEndPoint.LogMessage(loggingEndPointLevel, string.Format("With message '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                if (textWriter != null)
                {
                    textWriter.WriteLine(string.Format("Message: '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                }
            }
        }

        public void LogVerbose(string message, TextWriter? textWriter = null)
        {
            if (!disposed)
            {
                loggingEndPoint.LogMessage(LoggingEndPointLevel.Verbose, string.Format("With error '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                if (textWriter != null)
                {
                    textWriter.WriteLine(string.Format("Error: '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                }
            }
        }

        public void LogWarning(string message, TextWriter? textWriter = null)
        {
            if (!disposed)
            {
                loggingEndPoint.LogWarning(string.Format("With warning '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                if (textWriter != null)
                {
                    textWriter.WriteLine(string.Format("Warning: '{0}' (Correlation Id = {1})", message, executionContext.CorrelationId));
                }
            }
        }

        public IMonitoredExecutionBlock WithParameter(string name, object value)
        {
            // There is no disposed check here, so parameters are still logged after disposal. A
            // null value is written as "null". If ToString throws, the exception is swallowed and
            // the value part stays empty.
            string stringValue = string.Empty;

            try
            {
                stringValue = value?.ToString() ?? "null";
            }
            catch
            {
            }

            loggingEndPoint.LogMessage(loggingEndPointLevel, "With Parameter " + name + " = " + stringValue + " (Correlation Id = " + executionContext.CorrelationId + ")");
            return this;
        }

        public IMonitoredExecutionBlock WithTiming()
        {
            // Each call starts a fresh stopwatch, so timing measures from the latest WithTiming
            // call, not from block creation.
            stopwatch = Stopwatch.StartNew();
            return this;
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The flag must be set before LeaveMethod, because GetEnterLeaveMethodName adds
                // the elapsed time only when disposed is true. Repeat Dispose calls then fall
                // through without a second leave.
                disposed = true;

                if (disposing)
                {
                    loggingEndPoint.LeaveMethod(loggingEndPointLevel, GetEnterLeaveMethodName());
                    // Stopped only after the leave text was built, so the logged milliseconds are
                    // read while it is still running. Afterwards, ElapsedTime stays frozen.
                    stopwatch?.Stop();
                }
            }
        }

        private string GetEnterLeaveMethodName()
        {
            // Suppose a timed block is described as "Executing the App.Worker.Run method" and ran
            // 15 ms. Its exit text is "Executing the App.Worker.Run method (Correlation Id = <id>
            // - Elapsed time = 15 ms)". The entry text, and any untimed exit, ends right after the
            // id.
            return description + " (Correlation Id = " + executionContext.CorrelationId + (disposed && stopwatch != null ? string.Format(" - Elapsed time = {0} ms", stopwatch.ElapsedMilliseconds) : string.Empty) + ")";
        }

        #endregion Methods
    }
}
