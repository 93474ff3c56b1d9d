/*
 * Supplies the base class with an XmlSerializer bound to ProductLicense, the AldaVio4 root type.
 */
using System.Xml.Serialization;

namespace Pelvorix.Licensing.AldaVio4
{
    public class Serializer : SerializerBase
    {
        /// <summary>
        /// Return the XmlSerializer.
        /// </summary>
        protected override XmlSerializer GetXmlSerializer()
        {
            return new XmlSerializer(typeof(ProductLicense));
        }
    }
}
