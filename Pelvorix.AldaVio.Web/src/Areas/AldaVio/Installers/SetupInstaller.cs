/*
 * Runs as an installer custom action, marked by RunInstaller. Install first finds the web-access
 * folder, which is the parent of the folder holding the installed assembly. It adds a Razor build
 * provider for .jft files to that folder's web.config, but only when none is registered yet. It
 * then reads the identity of a named IIS application pool. For each of two group names and five
 * local server addresses, it starts TFSSecurity.exe from the sibling Tools folder to add that
 * identity to the group.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web.Configuration;

using Microsoft.Web.Administration;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Installers
{
    [RunInstaller(true)]
    public class SetupInstaller : Installer
    {
        /// <summary>
        /// Two group names and five addresses give the ten tool runs in Install.
        /// </summary>
        private const string serviceAccounts = "[TEAM FOUNDATION]\\Azure DevOps Service Accounts";
        private const string serviceAccounts2 = "[TEAM FOUNDATION]\\Team Foundation Service Accounts";
        private const string serverUrl = "http://localhost:8080/tfs";
        private const string serverUrlSSL = "https://localhost:443/tfs";
        private const string serverUrl2 = "http://localhost:8080";
        private const string serverUrl3 = "http://localhost:80";
        private const string serverUrlSSL2 = "https://localhost:443";
        /// <summary>
        /// GetTWAAppPoolIdentity matches this pool name exactly.
        /// </summary>
        private const string twaApplicationPool = "Azure DevOps Server Application Pool";

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            UpdateWebconfigFile();

            try
            {
                // The runs go in sequence: every address for the first group, then the same
                // addresses for the second.
                RunTFSSecurityCommand(serviceAccounts, serverUrl);
                RunTFSSecurityCommand(serviceAccounts, serverUrl2);
                RunTFSSecurityCommand(serviceAccounts, serverUrl3);
                RunTFSSecurityCommand(serviceAccounts, serverUrlSSL);
                RunTFSSecurityCommand(serviceAccounts, serverUrlSSL2);
                RunTFSSecurityCommand(serviceAccounts2, serverUrl);
                RunTFSSecurityCommand(serviceAccounts2, serverUrl2);
                RunTFSSecurityCommand(serviceAccounts2, serverUrl3);
                RunTFSSecurityCommand(serviceAccounts2, serverUrlSSL);
                RunTFSSecurityCommand(serviceAccounts2, serverUrlSSL2);
            }
            catch (Exception)
            {
                // An exception from any run skips the remaining runs and surfaces as this message,
                // which asks for the command to be run by hand.
                throw new Exception("\nUnable to update service-level permissions for Azure DevOps.\nIf you didn't run it in the past, you will need to run the command manually.\nSearch for 'TFSSecurity' at http://vendor.example/en/support/");
            }
        }

        private void UpdateWebconfigFile()
        {
            // The true argument marks the mapping as the application root, so opening the
            // configuration at "/" reads that folder's web.config.
            var vdm = new VirtualDirectoryMapping(GetWebAccessPath().FullName, true);

            var wcfm = new WebConfigurationFileMap();

            wcfm.VirtualDirectories.Add(@"/", vdm);

            var config =
                System.Web.Configuration.WebConfigurationManager.OpenMappedWebConfiguration(wcfm, "/");

            var compilationSection = (CompilationSection)config.GetSection(@"system.web/compilation");

            // Checking first stops repeated installs from adding a duplicate entry or resaving an
            // unchanged file.
            if (compilationSection.BuildProviders[".jft"] == null)
            {
                // RazorBuildProvider lets ASP.NET compile .jft files as Razor pages, which is the
                // extension MyRazorViewEngine searches for.
                compilationSection.BuildProviders.Add(new BuildProvider(".jft", "System.Web.WebPages.Razor.RazorBuildProvider"));

                config.Save();
            }
        }

        private void RunTFSSecurityCommand(string serviceAccounts, string serverUrl)
        {
            // The tools path and the pool identity are looked up again on each of the ten calls.
            var toolsPath = GetToolsPath();

            var identity = GetTWAAppPoolIdentity();

            var args = $@" /g+ ""{serviceAccounts}"" n:""{identity}"" /server:""{serverUrl}""";

            var process = new Process { StartInfo = { FileName = Path.Combine(toolsPath, @"TFSSecurity.exe"), Arguments = args } };

            process.Start();

            // Waiting keeps each run finished before the next one starts.
            process.WaitForExit();
        }

        /// <summary>
        /// Climbs two levels above the web-access folder and appends Tools: C:\App\Web\Access
        /// becomes C:\App\Tools.
        /// </summary>
        private string GetToolsPath()
        {
            var webAccessFolder = GetWebAccessPath();
            var webApplicationFolder = webAccessFolder.Parent;
            var webDirectoryFolder = webApplicationFolder.Parent;

            var toolsFolder = Path.Combine(webDirectoryFolder.FullName, "Tools");

            return toolsFolder;
        }

        /// <summary>
        /// The assemblypath install parameter holds the installed assembly's full path. For
        /// C:\App\Web\Access\bin\X.dll the directory is the bin folder, and its parent,
        /// C:\App\Web\Access, is returned.
        /// </summary>
        private DirectoryInfo GetWebAccessPath()
        {
            var assemblyPathFolder = Context.Parameters["assemblypath"];

            var assemblyDirectory = Path.GetDirectoryName(assemblyPathFolder);

            var assemblyParentDirectory = Directory.GetParent(assemblyDirectory);

            return assemblyParentDirectory;
        }

        private static string GetTWAAppPoolIdentity()
        {
            var serverManager = new ServerManager();

            // SingleOrDefault throws if more than one pool carries this name.
            var twaAppPool = serverManager.ApplicationPools.SingleOrDefault(ap => ap.Name == twaApplicationPool);

            var identity = string.Empty;

            switch (twaAppPool.ProcessModel.IdentityType)
            {
                case ProcessModelIdentityType.LocalSystem:
                    // Translating the well-known SID gives the account name as the local system
                    // spells it.
                    identity = (new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null).Translate(typeof(NTAccount))).Value;
                    break;
                case ProcessModelIdentityType.LocalService:
                    identity = (new SecurityIdentifier(WellKnownSidType.LocalServiceSid, null).Translate(typeof(NTAccount))).Value;
                    break;
                case ProcessModelIdentityType.NetworkService:
                    identity = (new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null).Translate(typeof(NTAccount))).Value;
                    break;
                case ProcessModelIdentityType.SpecificUser:
                    // For a specific user, the configured user name is passed unchanged.
                    identity = twaAppPool.ProcessModel.UserName;
                    break;
                case ProcessModelIdentityType.ApplicationPoolIdentity:
                    break;
                default:
                    // Any identity type not listed above stops the install with an exception.
                    throw new ArgumentOutOfRangeException();
            }

            return identity;
        }
    }
}
