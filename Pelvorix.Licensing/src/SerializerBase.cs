/*
 * Shared XML read and write logic for every product serializer; each subclass only supplies an
 * XmlSerializer for its own root type. Both methods ask for a new XmlSerializer on every call and
 * work entirely in memory strings.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Pelvorix.Licensing
{
    /// <summary>
    /// A base class for the Serializers.
    /// </summary>
    public abstract class SerializerBase : ISerializer
    {
        /// <summary>
        /// Provide a XmlSerializer.
        /// </summary>
        protected abstract XmlSerializer GetXmlSerializer();

        public ILicense Deserialize(string xml)
        {

            ILicense license;

            XmlSerializer serializer = GetXmlSerializer();

            using (XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(xml)))
            {
                // With no resolver, external DTDs and entities named in the input are not fetched.
                reader.XmlResolver = null;
                // Fails if the XML root does not match the type the subclass serializer expects.
                license = (ILicense)serializer.Deserialize(reader);
                reader.Close();
            }

            return license;
        }

        public string Serialize(ILicense license)
        {
            StringBuilder builder = new StringBuilder();
            XmlSerializer serializer = GetXmlSerializer();

            // Writing through a StringWriter makes the XML declaration report utf-16 encoding.
            using (XmlTextWriter writer = new XmlTextWriter(new StringWriter(builder)))
            {
                serializer.Serialize(writer, license);
                writer.Close();
            }

            return builder.ToString();

        }
    }
}
