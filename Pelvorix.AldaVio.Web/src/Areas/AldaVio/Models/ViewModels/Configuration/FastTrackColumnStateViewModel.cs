/*
 * Pairs a work item type with the state selected for it.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
    public class FastTrackColumnStateViewModel
    {
        public string WorkItemType { get; set; }

        public string SelectedState { get; set; }
    }
}
