/*
 * Declares one update check from a local version and a version-file URL.
 */
using Microsoft.Win32;

namespace Galritra.ClientTools
{
    public interface IUpdateManager
    {
        CheckResult CheckForUpdate(string localVersion, string versionFileUrl);
    }
}
