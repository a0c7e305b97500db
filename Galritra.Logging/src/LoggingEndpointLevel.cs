/*
 * Severity handed to endpoints for enter, leave and message entries.
 */
namespace Galritra.Logging
{
    public enum LoggingEndPointLevel
    { 
        Debug,
        Verbose,
        Message,
        Warning,
        Error
    }
}
