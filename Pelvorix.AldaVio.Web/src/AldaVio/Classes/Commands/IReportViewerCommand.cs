using Pelvorix.AldaVio.Web.AldaVio.UI.Pages;

namespace Pelvorix.AldaVio.Web.AldaVio.Classes.Commands
{
    /// <summary>
    /// A report that the report viewer page shows by the command's name.
    /// </summary>
    public interface IReportViewerCommand
    {
        string Execute(IReportViewer reportViewer, string parameters);
    }
}
