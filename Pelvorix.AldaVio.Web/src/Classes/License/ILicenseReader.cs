namespace Pelvorix.AldaVio.Web.Classes.License
{
    /// <summary>
    /// Reads the licence; null when there is none or it cannot be verified.
    /// </summary>
    public interface ILicenseReader
    {
        Pelvorix.Licensing.AldaVio.License Read();
    }
}
