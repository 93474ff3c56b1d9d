/*
 * Converts objects to and from JSON with DataContractJsonSerializer. It writes strings as UTF-8
 * and reads from either a stream or a string.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Pelvorix.AldaVio.Domain.Services.Serialization
{
    public class JsonSerializationService : ISerializationService
    {
        public string Serialize<T>(T obj)
        {
            // The serializer uses the runtime type rather than T, so passing a null object throws
            // here.
            var serializer = new DataContractJsonSerializer(obj.GetType());
            using (var ms = new MemoryStream())
            {
                serializer.WriteObject(ms, obj);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public T Deserialize<T>(Stream stream)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            var obj = (T)serializer.ReadObject(stream);
            // The caller's stream is closed after reading, so it cannot be reused afterwards.
            stream.Close();
            return obj;
        }

        public T Deserialize<T>(string json)
        {
            using (var ms = new MemoryStream(Encoding.Unicode.GetBytes(json)))
                return Deserialize<T>(ms);
        }
    }
}
