/*
 * Loads web.config, appends three httpModules entries and sets enableSessionState to true on the
 * first pages element, then saves; each edit is skipped when its element is missing.
 */
using System.Xml;

namespace Pelvorix.AldaVio.Setup.Installer
{
    public class WebConfigurationInstaller
    {
        private readonly IWebConfiguration webConfig;

        public WebConfigurationInstaller(IWebConfiguration webConfig)
        {
            this.webConfig = webConfig;
        }

        public void Install()
        {
            webConfig.Load();

            RegisterHttpModules();
            EnableSessionState();

            webConfig.Save();
        }

        private void EnableSessionState()
        {
            XmlNodeList pageNodes = webConfig.Document.GetElementsByTagName("pages");
            // The XmlNodeList indexer yields null for an empty list, so a config without a pages
            // element is left alone.
            if (pageNodes[0] != null)
                ((XmlElement) pageNodes[0]).SetAttribute("enableSessionState", "true");
        }

        private void RegisterHttpModules()
        {
            XmlNodeList modulesNode = webConfig.Document.GetElementsByTagName("httpModules");

            // Zero or several httpModules elements mean nothing is added.
            if (modulesNode.Count == 1)
            {
                XmlNode moduleNode = modulesNode[0];

                // Setting InnerXml re-parses the whole content; entries already present are not
                // checked, so each call appends another copy.
                moduleNode.InnerXml +=
                    "<add name=\"ApplicationStartupModule\" type=\"Pelvorix.AldaVio.Web.Classes.WebRuntime.AldaVioStartupService, Pelvorix.AldaVio.Web, Version=3.16.3.0, Culture=neutral\"/>";

                moduleNode.InnerXml +=
                    "<add name=\"WebAccessExtensions\" type=\"Pelvorix.AldaVio.Web.Classes.WebRuntime.WebAccessExtensions, Pelvorix.AldaVio.Web, Version=3.16.3.0, Culture=neutral\"/>";

                moduleNode.InnerXml += "<add name=\"Session\" type=\"System.Web.SessionState.SessionStateModule\" />";
            }
        }
    }
}
