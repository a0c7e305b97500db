using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Galritra.ClientTools
{
    /// <summary>
    /// Folder permission checks used by the IO helper. None of the members throw: a folder that cannot be
    /// probed counts as not writable.
    /// </summary>
    public static class Permission
    {
        /// <summary>
        /// Whether the current user can create files in the folder: a temporary file is written and removed.
        /// </summary>
        public static bool CanWrite(DirectoryInfo dirInfo)
        {
            if (dirInfo == null || !Directory.Exists(dirInfo.FullName))
                return false;
            string probe = Path.Combine(dirInfo.FullName, Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                using (File.Create(probe, 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the current user can create a subfolder of the folder: a temporary subfolder is made and removed.
        /// </summary>
        public static bool CanCreateFolder(DirectoryInfo dirInfo)
        {
            if (dirInfo == null || !Directory.Exists(dirInfo.FullName))
                return false;
            string probe = Path.Combine(dirInfo.FullName, Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(probe);
                Directory.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The security for a new folder below the parent: the parent's rules plus modify rights for the
        /// current user, inherited by files and subfolders. Where the platform keeps no access rules, an
        /// empty security is returned.
        /// </summary>
        public static DirectorySecurity GetWriteAccessSecurity(DirectoryInfo parent)
        {
            var security = new DirectorySecurity();
            try
            {
                security = parent.GetAccessControl();
                security.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User,
                    FileSystemRights.Modify,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));
            }
            catch (Exception)
            {
                // No access control lists here (e.g. Mono on Linux): the folder gets the default rights.
            }
            return security;
        }
    }
}
