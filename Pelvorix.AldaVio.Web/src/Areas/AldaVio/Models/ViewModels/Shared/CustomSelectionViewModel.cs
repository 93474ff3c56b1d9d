/*
 * Pairs an area tree and an iteration tree of selectable items.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared
{
    public class CustomSelectionViewModel
    {
        public SelectTreeItem Areas { get; set; }

        public SelectTreeItem Iterations { get; set; }
    }
}
