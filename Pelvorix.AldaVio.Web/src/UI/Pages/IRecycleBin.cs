namespace Pelvorix.AldaVio.Web.UI.Pages
{
    /// <summary>
    /// The recycle bin page, as its commands see it.
    /// </summary>
    public interface IRecycleBin
    {
        void ClearCache();

        void RefreshHeader();
    }
}
