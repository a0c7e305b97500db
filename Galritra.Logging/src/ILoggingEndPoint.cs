using System;

namespace Galritra.Logging
{
    /// <summary>
    /// Log target. Registering one before AddGalritraLogging replaces the silent default.
    /// </summary>
    public interface ILoggingEndPoint
    {
        void EnterMethod(LoggingEndPointLevel level, string name);

        void LeaveMethod(LoggingEndPointLevel level, string name);

        void LogError(string message);

        void LogException(Exception exception, string title);

        void LogMessage(LoggingEndPointLevel level, string message);

        void LogWarning(string message);
    }
}
