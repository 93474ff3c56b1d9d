/*
 * Installer hooks that the install framework picks up through RunInstaller and calls on install
 * and uninstall. Both hooks find the installation root from the assembly path and build the
 * configuration objects from it. Install then grants IIS_IUSRS modify rights on the application
 * directory and runs the web configuration cleaner before the web configuration installer.
 * Uninstall runs only the cleaner.
 */
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.ComponentModel;
using System.IO;

namespace Pelvorix.AldaVio.Setup.Installer
{
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #region Fields

        private IContainer components = null;

        #endregion

        #region Constructors

        public Installer()
        {
            InitializeComponent();
        }

        #endregion

        #region Public methods

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            string targetDirectory = GetInstallationPath(); 
            var installConfig = new InstallConfiguration(targetDirectory);
            var webConfig = new WebConfiguration(installConfig.WebConfigurationFile);

            var applicationDir = new DirectoryInfo(installConfig.ApplicationDirectory);

            var cleaner = new WebConfigurationUninstaller(webConfig);

            var webConfigInstaller = new WebConfigurationInstaller(webConfig);


            applicationDir.GrantModifyToWebWorkerProcesses();

                // The cleaner runs before the installer, on the same configuration object.
                cleaner.Uninstall();
                webConfigInstaller.Install();

        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            string targetDirectory = GetInstallationPath(); 

            var installConfig = new InstallConfiguration(targetDirectory);
            var webConfig = new WebConfiguration(installConfig.WebConfigurationFile);
            var cleaner = new WebConfigurationUninstaller(webConfig);

                cleaner.Uninstall();
        }

        private string GetInstallationPath()
        {
            string assemblyPath = this.Context.Parameters["assemblypath"];
            string dirpath = Path.GetDirectoryName(assemblyPath);
            // The root is the grandparent of the assembly: for assemblypath
            // "C:\App\bin\Setup.dll", dirpath is "C:\App\bin" and the result is "C:\App".
            return Directory.GetParent(dirpath).FullName;
        }
        #endregion
    }
}
