/*
 * Wraps one XmlDocument bound to a fixed file path; Load replaces its contents from that file and
 * Save writes them back to it.
 */
using System.Xml;

namespace Pelvorix.AldaVio.Setup.Installer
{
    public class WebConfiguration : IWebConfiguration
    {
        private readonly string filename;
        private readonly XmlDocument xmlDocument = new XmlDocument();

        public WebConfiguration(string filename)
        {
            this.filename = filename;
        }

        public XmlDocument Document
        {
            get { return xmlDocument; }
        }

        public void Load()
        {
            // With no resolver, external references in the file are not fetched during loading.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(filename);
        }

        public void Save()
        {
            xmlDocument.Save(filename);
        }
    }

}
