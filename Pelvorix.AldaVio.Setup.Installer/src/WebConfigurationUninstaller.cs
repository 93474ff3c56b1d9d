/*
 * Loads web.config, removes the three httpModules entries by name and sets enableSessionState to
 * false on the first pages element, then saves.
 */
using System.Xml;

namespace Pelvorix.AldaVio.Setup.Installer
{
    public class WebConfigurationUninstaller
    {
        private readonly IWebConfiguration webConfig;

        public WebConfigurationUninstaller(IWebConfiguration webConfig)
        {
            this.webConfig = webConfig;
        }

        public void Uninstall()
        {
            webConfig.Load();

            RemoveHttpModules();
            DisableSessionState();

            webConfig.Save();
        }

        private void DisableSessionState()
        {
            XmlNodeList pageNodes = webConfig.Document.GetElementsByTagName("pages");
            // The attribute is set to false rather than removed, so it stays in the file.
            if (pageNodes[0] != null)
                ((XmlElement) pageNodes[0]).SetAttribute("enableSessionState", "false");
        }
        private void RemoveHttpModules()
        {
            // Each path matches httpModules under any system.web element; only the first match per
            // name is removed.
            RemoveSingleNode("//system.web/httpModules/add[@name='ApplicationStartupModule']");
            RemoveSingleNode("//system.web/httpModules/add[@name='WebAccessExtensions']");

            RemoveSingleNode("//system.web/httpModules/add[@name='Session']");
        }

        private void RemoveSingleNode(string xpath)
        {
            XmlNode node = webConfig.Document.SelectSingleNode(xpath);
            // A missing entry is not an error.
            if (node != null)
                node.ParentNode.RemoveChild(node);
        }
    }
}
