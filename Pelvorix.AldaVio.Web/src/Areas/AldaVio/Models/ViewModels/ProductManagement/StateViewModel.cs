/*
 * Pairs a state name with the CSS class used to style it.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement
{
	public class StateViewModel
	{
		public string Name { get; set; }
		public string CssClass { get; set; }
	}
}
