/*
 * Checks that AddGalritraSmartInspectLogging writes to a log file at BasePath, Vendor, Name,
 * "Logs", Name + "-Log.sil". A block from MonitorMethod logs an entry naming the full type and
 * method. Its error and exception messages go to the same file. LogException returns the block
 * itself.
 */
using System;
using System.IO;
using System.Linq;
using Galritra.Logging;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galritra.Core.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void MonitoredMethodIsWrittenToTheSmartInspectLogFile()
        {
            string basePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var context = new ApplicationContext("LogApp", "1.0", "Vendor");
            context.AddGalritraSmartInspectLogging(options => options.BasePath = basePath);

            var monitor = context.GetService<IMonitoredExecutionContext>();
            using (var block = monitor.MonitorMethod(this))
            {
                block.LogError("broken");
                Assert.Same(block, block.LogException(new InvalidOperationException("bad state")));
            }

            string log = File.ReadAllText(Path.Combine(basePath, "Vendor", "LogApp", "Logs", "LogApp-Log.sil"));
            Assert.Contains("Executing the Galritra.Core.Tests.LoggingTests.MonitoredMethodIsWrittenToTheSmartInspectLogFile method", log);
            Assert.Contains("broken", log);
            Assert.Contains("bad state", log);
        }
    }
}
