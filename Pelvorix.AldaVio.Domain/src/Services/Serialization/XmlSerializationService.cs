using System.IO;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Serialization
{
    /// <summary>
    /// Reads and writes objects as XML with the XmlSerializer of the requested type, so the XML
    /// attributes on that type decide the format.
    /// </summary>
    public class XmlSerializationService : ISerializationService
    {
        public string Serialize<T>(T obj)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The stream is left open for the caller to close.
        /// </summary>
        public T Deserialize<T>(Stream stream)
        {
            var serializer = new XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(stream);
        }

        /// <summary>
        /// Null or text that is not XML of T throws.
        /// </summary>
        public T Deserialize<T>(string data)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(data))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
