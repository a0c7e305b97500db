using System.Runtime.CompilerServices;

namespace Galritra.Logging
{
    /// <summary>
    /// The short call forms of <see cref="IMonitoredExecutionContext.MonitorMethod{T}(string)"/>: the
    /// description defaults to the calling member's name.
    /// </summary>
    public static class MonitoredExecutionContextExtensions
    {
        public static IMonitoredExecutionBlock MonitorMethod<T>(this IMonitoredExecutionContext context, T caller, [CallerMemberName] string description = "")
        {
            return context.MonitorMethod<T>(description);
        }

        public static IMonitoredExecutionBlock MonitorMethod<T>(this IMonitoredExecutionContext context, [CallerMemberName] string description = "")
        {
            return context.MonitorMethod<T>(description);
        }
    }
}
