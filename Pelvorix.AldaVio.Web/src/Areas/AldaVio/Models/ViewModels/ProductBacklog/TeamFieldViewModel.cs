namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
    /// <summary>
    /// One team field value in the side panel.
    /// </summary>
    public class TeamFieldViewModel
    {
        public string Value { get; set; }
        public string SelectedCssClass { get; set; }
    }
}
