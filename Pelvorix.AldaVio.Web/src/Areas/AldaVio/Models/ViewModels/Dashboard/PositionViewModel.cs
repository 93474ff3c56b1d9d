/*
 * Grid position of an element with a string id, given as a column and a row.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	public class PositionViewModel
	{
		public string Id { get; set; }
		public int Col { get; set; }
		public int Row { get; set; }
	}
}
