/*
 * Endpoint whose every member discards its input. AddGalritraLogging registers it when no other
 * endpoint exists, so blocks and contexts can call the endpoint without null checks.
 */
using System;

namespace Galritra.Logging
{
    internal sealed class NoOpLoggingEndPoint : ILoggingEndPoint
    {
        public void EnterMethod(LoggingEndPointLevel level, string name)
        {
        }

        public void LeaveMethod(LoggingEndPointLevel level, string name)
        {
        }

        public void LogError(string message)
        {
        }

        public void LogException(Exception exception, string title)
        {
        }

        public void LogMessage(LoggingEndPointLevel level, string message)
        {
        }

        public void LogWarning(string message)
        {
        }
    }
}
