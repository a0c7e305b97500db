/*
 * Checks on a Guard<FileInfo> for existence and for byte-size bounds taken from FileInfo.Length,
 * each throwing ArgumentException on failure. They are plain static methods, not extensions, so
 * they are called as GuardFile.IsLargerThan(guard, n) rather than chained with dot syntax.
 * FileInfo.Length throws FileNotFoundException for a missing file, so Exists should run before a
 * size check.
 */
using System.IO;

namespace Galritra.Core
{
    public static class GuardFile
    {
        public static Guard<FileInfo> Exists(Guard<FileInfo> guard)
        {
            // FileInfo caches Exists and Length after the first read and updates them only on
            // Refresh, so a file created after that read can still report missing. A directory
            // path also reports false.
            if (!guard.Value.Exists)
            {
                return guard.ThrowGuardException($"'{guard.ArgumentName}' does not exist.");
            }

            return guard;
        }

        public static Guard<FileInfo> IsLargerThan(Guard<FileInfo> guard, long fileSizeInBytes)
        {
            // Strict bound: a 1024-byte file fails IsLargerThan(guard, 1024) but passes
            // IsLargerThanOrEqualTo(guard, 1024).
            if (guard.Value.Length <= fileSizeInBytes)
            {
                return guard.ThrowGuardException(string.Format("The size of file '{0}' should be larger than '{1}' bytes.", guard.ArgumentName, fileSizeInBytes));
            }

            return guard;
        }

        public static Guard<FileInfo> IsLargerThanOrEqualTo(Guard<FileInfo> guard, long fileSizeInBytes)
        {
            if (guard.Value.Length < fileSizeInBytes)
            {
                return guard.ThrowGuardException(string.Format("The size of file '{0}' should be larger than or equal to '{1}' bytes.", guard.ArgumentName, fileSizeInBytes));
            }

            return guard;
        }

        public static Guard<FileInfo> IsSmallerThan(Guard<FileInfo> guard, long fileSizeInBytes)
        {
            if (guard.Value.Length >= fileSizeInBytes)
            {
                return guard.ThrowGuardException(string.Format("The size of file '{0}' should be smaller than '{1}' bytes.", guard.ArgumentName, fileSizeInBytes));
            }

            return guard;
        }

        public static Guard<FileInfo> IsSmallerThanOrEqualTo(Guard<FileInfo> guard, long fileSizeInBytes)
        {
            if (guard.Value.Length > fileSizeInBytes)
            {
                return guard.ThrowGuardException(string.Format("The size of file '{0}' should be smaller than or equal to '{1}' bytes.", guard.ArgumentName, fileSizeInBytes));
            }

            return guard;
        }
    }
}
