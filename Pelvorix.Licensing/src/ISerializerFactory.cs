/*
 * Produces serializers for a single product's license format.
 */
namespace Pelvorix.Licensing
{    
    public interface ISerializerFactory
    {
        ISerializer New();
    }
}
