using System.Xml.Serialization;

namespace Pelvorix.Licensing.AldaVio
{
    /// <summary>
    /// Reads and writes the AldaVio License type.
    /// </summary>
    public class Serializer : SerializerBase
    {
        protected override XmlSerializer GetXmlSerializer()
        {
            return new XmlSerializer(typeof(License));
        }
    }
}
