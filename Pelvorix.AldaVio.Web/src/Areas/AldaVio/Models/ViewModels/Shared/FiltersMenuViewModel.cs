using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared
{
    /// <summary>
    /// The filters menu: the work item types to show and a CSS class for each filter's checkbox.
    /// </summary>
    public class FiltersMenuViewModel
    {
        public IEnumerable<VisibleWorkItemTypeViewModel> VisibleWorkItemTypes { get; set; }
        public string CompletedWorkItemsCssClass { get; set; }
        public string ChildIterationCssClass { get; set; }
        public string UnmappedWorkItemsCssClass { get; set; }
        public string RecentlyChangedCssClass { get; set; }
    }
}
