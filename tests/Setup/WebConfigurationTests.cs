using System.IO;
using System.Xml;
using Pelvorix.AldaVio.Setup.Installer;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Setup
{
    public class WebConfigurationTests
    {
        [Fact]
        public void InstallAddsTheModulesAndSessionStateAndUninstallTakesThemOut()
        {
            // A random folder under the temp path keeps parallel runs from sharing a web.config.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The path comes from InstallConfiguration so the file sits where the installer reads
            // it.
            string file = new InstallConfiguration(folder + " ").WebConfigurationFile;
            // The starting file has one unrelated module and session state switched off. Uninstall
            // must hand back both unchanged.
            File.WriteAllText(file, "<configuration><system.web><pages enableSessionState=\"false\" /><httpModules><add name=\"Other\" type=\"Other\" /></httpModules></system.web></configuration>");

            new WebConfigurationInstaller(new WebConfiguration(file)).Install();
            XmlDocument installed = Load(file);
            // Four entries: the existing Other plus the three modules the installer adds.
            Assert.Equal(4, installed.SelectNodes("//system.web/httpModules/add").Count);
            Assert.NotNull(installed.SelectSingleNode("//httpModules/add[@name='ApplicationStartupModule']"));
            Assert.NotNull(installed.SelectSingleNode("//httpModules/add[@name='WebAccessExtensions']"));
            Assert.NotNull(installed.SelectSingleNode("//httpModules/add[@name='Session']"));
            Assert.Equal("true", installed.SelectSingleNode("//pages/@enableSessionState").Value);

            new WebConfigurationUninstaller(new WebConfiguration(file)).Uninstall();
            XmlDocument removed = Load(file);
            // Uninstall removes only its own modules and restores enableSessionState to false.
            Assert.Equal("Other", removed.SelectSingleNode("//system.web/httpModules/add/@name").Value);
            Assert.Equal(1, removed.SelectNodes("//system.web/httpModules/add").Count);
            Assert.Equal("false", removed.SelectSingleNode("//pages/@enableSessionState").Value);

            Directory.Delete(folder, true);
        }

        private static XmlDocument Load(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }
    }
}
