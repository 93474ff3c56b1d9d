using System.IO;

namespace Pelvorix.AldaVio.Services.Serialization
{
    /// <summary>
    /// Converts objects to and from xml.
    /// </summary>
    public interface ISerializationService
    {
        /// <summary>
        /// Deserialize a xml to a given type.
        /// </summary>
        T Deserialize<T>(string data);

        /// <summary>
        /// Deserialize a xml to a given type accessing it by a stream.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// Occurs when stream is null.
        /// </exception>
        T Deserialize<T>(Stream stream);

        /// <summary>
        /// Serialize a xml to a given type.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// Occurs when data is null.
        /// </exception>
        string Serialize<T>(T obj);
    }
}
