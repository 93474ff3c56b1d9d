/*
 * Converts a license to XML text and back again.
 */
namespace Pelvorix.Licensing
{
    public interface ISerializer
    {
        ILicense Deserialize(string xml);

        string Serialize(ILicense license);


    }
}
