/*
 * Number of backlog items of one type, with the color used to show it.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard
{
	public class BacklogItemTypeCountViewModel
	{
		public string Type { get; set; }
		public int Count { get; set; }
		public string Color { get; set; }
	}
}
