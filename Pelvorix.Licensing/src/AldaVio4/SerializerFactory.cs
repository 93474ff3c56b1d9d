/*
 * Returns a new AldaVio4 serializer on each New call.
 */
namespace Pelvorix.Licensing.AldaVio4
{
    public class SerializerFactory : ISerializerFactory
    {
        public ISerializer New()
        {
            return new Serializer();
        }
    }
}
