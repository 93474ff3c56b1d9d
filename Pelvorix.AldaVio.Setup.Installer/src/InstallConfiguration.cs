/*
 * Derives two paths from a trimmed installation root: the AldaVio subfolder and web.config
 * directly in the root, so " C:\Site " yields C:\Site\AldaVio and C:\Site\web.config.
 */
using System.IO;

namespace Pelvorix.AldaVio.Setup.Installer
{
    public class InstallConfiguration
    {
         private readonly string targetDirectory;

        public InstallConfiguration(string targetDirectory)
        {
            this.targetDirectory = targetDirectory.Trim();
        }

        public string ApplicationDirectory
        {
            get { return Path.Combine(targetDirectory, "AldaVio"); }
        }

        public string WebConfigurationFile
        {
            get { return Path.Combine(targetDirectory, "web.config"); }
        }
    }
}
