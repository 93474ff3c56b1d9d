/*
 * Products whose license formats this library can read and write.
 */
namespace Pelvorix.Licensing
{
    public enum ProductType
    {
        Talia,
        AldaVio,
        AldaVio4
    }
}
