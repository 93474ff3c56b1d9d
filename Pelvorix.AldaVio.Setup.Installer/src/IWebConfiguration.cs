/*
 * Abstracts an XML configuration document that is loaded, edited in memory, then saved.
 */
using System.Xml;

namespace Pelvorix.AldaVio.Setup.Installer
{
    public interface IWebConfiguration
    {
        XmlDocument Document { get; }

        void Load();
        void Save();
    }
}
