/*
 * Serializes to and from JSON with DataContractJsonSerializer.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Pelvorix.AldaVio.Services.Serialization
{
  public class JsonSerializationService : ISerializationService
  {
    public string Serialize<T>(T obj)
    {
      // The serializer is built for the object's runtime type, not T, so a derived object is
      // written with its own contract.
      var serializer = new DataContractJsonSerializer(obj.GetType());
      using (var mem = new MemoryStream())
      {
        serializer.WriteObject(mem, obj);
        return Encoding.UTF8.GetString(mem.ToArray());
      }
    }

    public T Deserialize<T>(Stream stream)
    {
      var serializer = new DataContractJsonSerializer(typeof(T));
      var result = (T)serializer.ReadObject(stream);
      // The caller's stream is closed here after reading.
      stream.Close();
      return result;
    }

    public T Deserialize<T>(String json)
    {
      // The string is turned into UTF-16 bytes. The JSON reader detects that encoding, as it does
      // UTF-8.
      using (var mem = new MemoryStream(Encoding.Unicode.GetBytes(json)))
      {
        return this.Deserialize<T>(mem);
      }
    }
  }
}
