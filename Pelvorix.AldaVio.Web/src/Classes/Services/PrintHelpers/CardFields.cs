/*
 * Plain holder for one card's id, title, work item type and two bottom corner texts.
 */
namespace Pelvorix.AldaVio.Web.Classes.Services.PrintHelpers
{
	public class CardFields
	{
		public int Id { get; set; }
		public string Title { get; set; }
		public string BottomRightCorner { get; set; }
		public string BottomLeftCorner { get; set; }
		public string WorkItemType { get; set; }
	}
}
