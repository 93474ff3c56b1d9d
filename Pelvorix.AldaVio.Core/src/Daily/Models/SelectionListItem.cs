/*
 * A selectable entry holding a numeric Id and its Label text.
 */
namespace Pelvorix.AldaVio.Core.Daily.Models
{
    public class SelectionListItem
    {
	    public int Id { get; set; }

	    public string Label { get; set; }
    }
}
