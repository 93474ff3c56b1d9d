using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Pelvorix.AldaVio.Setup.Installer
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// The rule is InheritOnly, so it reaches files and subfolders through inheritance but does
        /// not grant access on this directory's own entry.
        /// </summary>
        public static void GrantFullControlToEveryone(this DirectoryInfo directoryInfo)
        {
            // Get the well-known 'Everyone' SID...
            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            // ...plus the name of the 'everyone' user group and...
            var account = everyone.Translate(typeof (NTAccount)) as NTAccount;

            // ...create a full access rule for the 'Everyone' group and...
            var fullAccess = new FileSystemAccessRule(account, FileSystemRights.FullControl,
                                                                InheritanceFlags.ContainerInherit |
                                                                InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly,
                                                                AccessControlType.Allow);
            // ...apply it to the directory.
            var dirAcl = directoryInfo.GetAccessControl();
            // AddAccessRule only changes the in-memory copy and keeps existing entries;
            // SetAccessControl writes the result back.
            dirAcl.AddAccessRule(fullAccess);
            directoryInfo.SetAccessControl(dirAcl);
        }
    }
}
