/*
 * Display data for one fast track box: id, name, alert and selection CSS classes, and a tooltip.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard
{
    public class FastTrackBoxViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string AlertCssClass { get; set; }
        public string SelectedCssClass { get; set; }
		public string InformationTooltip { get; set; }
    }
}
