using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Pelvorix.AldaVio.Setup.Installer
{
    public static class DirectoryInfoExtensions
    {
        public static void GrantModifyToWebWorkerProcesses(this DirectoryInfo directoryInfo)
        {
            // Get the well-known SID of IIS_IUSRS, the group of the application pool identities...
            var webWorkers = new SecurityIdentifier("S-1-5-32-568");
            // ...plus the name of that group on this machine and...
            var account = webWorkers.Translate(typeof (NTAccount)) as NTAccount;

            // ...create a modify rule for that group and...
            var modifyAccess = new FileSystemAccessRule(account, FileSystemRights.Modify,
                                                                InheritanceFlags.ContainerInherit |
                                                                InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly,
                                                                AccessControlType.Allow);
            // ...apply it to the directory.
            var dirAcl = directoryInfo.GetAccessControl();
            dirAcl.AddAccessRule(modifyAccess);
            directoryInfo.SetAccessControl(dirAcl);
        }
    }
}
