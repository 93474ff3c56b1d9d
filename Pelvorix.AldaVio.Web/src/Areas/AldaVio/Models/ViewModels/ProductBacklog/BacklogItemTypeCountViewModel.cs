/*
 * Holds a backlog item type name, a count and a color string for display.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
	public class BacklogItemTypeCountViewModel
	{
		public string Type { get; set; }
		public int Count { get; set; }
		public string Color { get; set; }
	}
}
