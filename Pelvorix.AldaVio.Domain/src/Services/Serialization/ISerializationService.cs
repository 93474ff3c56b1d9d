using System.IO;

namespace Pelvorix.AldaVio.Domain.Services.Serialization
{
    /// <summary>
    /// Serialization service interface.
    /// </summary>
    public interface ISerializationService
    {
        /// <summary>
        /// Deserialize obj from a given stream.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="stream">Stream from where to deserialize obj.</param>
        /// <returns>The obj given with the value deserialized in it.</returns>
        T Deserialize<T>(Stream stream);

        /// <summary>
        /// Deserialize obj from a given string.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="data">The source.</param>
        /// <returns>The instance of obj given with the value deserialized in it.</returns>
        T Deserialize<T>(string data);

        /// <summary>
        /// Serializes the specified obj into a string.
        /// </summary>
        /// <param name="obj">The source object.</param>
        /// <typeparam name="T">Any type.</typeparam>
        /// <returns>A string with the serialized obj.</returns>
        string Serialize<T>(T obj);
    }
}
