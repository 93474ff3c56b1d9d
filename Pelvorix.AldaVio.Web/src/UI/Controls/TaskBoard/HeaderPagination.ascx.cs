namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    /// <summary>
    /// The task board's page links.
    /// </summary>
    public partial class HeaderPagination : AldaVioControl
    {
    }
}
