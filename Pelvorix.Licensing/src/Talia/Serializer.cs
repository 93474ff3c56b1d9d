/*
 * Gives the base class an XmlSerializer for the Talia License root type.
 */
using System.Xml.Serialization;

namespace Pelvorix.Licensing.Talia
{
    public class Serializer : SerializerBase
    {

        /// <summary>
        /// Return the XmlSerializer.
        /// </summary>
        protected override XmlSerializer GetXmlSerializer()
        {
            return new XmlSerializer(typeof(License));
        }
    }
}
