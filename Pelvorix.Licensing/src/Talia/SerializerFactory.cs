/*
 * Returns a new Talia serializer on each New call.
 */
namespace Pelvorix.Licensing.Talia
{
    public class SerializerFactory : ISerializerFactory
    {
        public ISerializer New()
        {
            return new Serializer();
        }
    }
}
