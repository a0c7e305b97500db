/*
 * Runs the content server as a separate dotnet process for a whole test collection. The
 * constructor picks a free loopback port and a new temporary data folder, starts the server with
 * both as arguments, and blocks until /api/info answers. BaseUrl and DataFolder give tests the
 * server's address and the files it writes, and Dispose kills the process and deletes the folder.
 * ContentServerCollection registers the fixture with xUnit, so all classes marked with its name
 * share one server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace IXDELIO.SDK.Tests
{
    /// <summary>
    /// Starts the content server stand-in once for all tests, with the dotnet host, on a free
    /// loopback port and a fresh data folder (filled with the seed catalogue), and stops it after.
    /// </summary>
    public sealed class ContentServerFixture : IDisposable
    {
        private readonly Process process;

        public ContentServerFixture()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "ixdelio-content-" + Guid.NewGuid().ToString("N"));
            // Binding port 0 lets the operating system choose a free port; the listener is stopped
            // so the server can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port;

            var startInfo = new ProcessStartInfo("dotnet", $"\"{FindServer()}\" {port} \"{DataFolder}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            process = Process.Start(startInfo);
            // Empty handlers with asynchronous reads drain the redirected output and error pipes,
            // so a full pipe buffer cannot stall the server.
            process.OutputDataReceived += (sender, e) => { };
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // Retries every 250 ms while the request fails with a WebException, the 60-second
            // deadline has not passed and the server is still running; otherwise the exception
            // filter is false and the WebException ends the constructor.
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (true)
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        client.DownloadString(BaseUrl + "/api/info");
                        return;
                    }
                }
                catch (WebException) when (DateTime.UtcNow < deadline && !process.HasExited)
                {
                    Thread.Sleep(250);
                }
            }
        }

        public string BaseUrl { get; }

        public string DataFolder { get; }

        public void Dispose()
        {
            // The process may already have exited, for instance if it failed at start.
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit(10000);
            }

            process.Dispose();
            // An IOException during deletion, such as a file still in use, is ignored so cleanup
            // does not fail the run.
            try
            {
                Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// The server is built with the tests (a project reference that only orders the build).
        /// </summary>
        private static string FindServer()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test output folder until a folder holds stubs/ContentServer, or
            // until the root is passed.
            while (folder != null && !Directory.Exists(Path.Combine(folder.FullName, "stubs", "ContentServer")))
            {
                folder = folder.Parent;
            }

            // If several builds exist under bin, the most recently written ContentServer.dll is
            // used.
            var server = folder == null ? null : Directory.GetFiles(Path.Combine(folder.FullName, "stubs", "ContentServer", "bin"), "ContentServer.dll", SearchOption.AllDirectories)
                                                          .OrderByDescending(File.GetLastWriteTimeUtc)
                                                          .FirstOrDefault();
            // Throws when neither the folder nor a built assembly is found.
            return server ?? throw new FileNotFoundException("The content server is not built (stubs/ContentServer).");
        }
    }

    [CollectionDefinition(Name)]
    public sealed class ContentServerCollection : ICollectionFixture<ContentServerFixture>
    {
        /// <summary>
        /// The name the [Collection] attributes refer to.
        /// </summary>
        public const string Name = "Content server";
    }
}
