/*
 * Hands out a new AldaVio serializer for each New call.
 */
namespace Pelvorix.Licensing.AldaVio
{
    public class SerializerFactory : ISerializerFactory
    {
        public ISerializer New()
        {
            return new Serializer();
        }
    }
}
