/*
 * Plain data holder for one printable card: an integer id, a title, two corner text strings and a
 * work item type.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services.PrintHelpers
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
