namespace Pelvorix.AldaVio.Web.AldaVio.UI.Pages
{
    /// <summary>
    /// The report viewer page, which its commands are given.
    /// </summary>
    public interface IReportViewer
    {
    }
}
