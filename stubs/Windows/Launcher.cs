// Stand-in for the UWP Windows.System.Launcher: opens a URI with the program the operating system
// has for it (the shell on Windows, xdg-open elsewhere). Only the member the dialogs call.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Windows.System
{
    public static class Launcher
    {
        /// <summary>
        /// Starts the default handler of the URI; the result tells whether a handler was started.
        /// </summary>
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            return Task.Run(() =>
            {
                try
                {
                    var startInfo = Path.DirectorySeparatorChar == '\\'
                        ? new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true }
                        : new ProcessStartInfo("xdg-open", "\"" + uri.AbsoluteUri.Replace("\"", "%22") + "\"") { UseShellExecute = false };
                    using (Process.Start(startInfo))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }
    }
}
