using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
    /// <summary>
    /// The product backlog toolbar: tree choices, filters and the selection menu.
    /// </summary>
    public class ToolbarViewModel
    {
        public ProductBacklogView ProductBacklogView { get; set; }
        /// <summary>
        /// Selection state and the feature-links checkbox are passed as strings for the view to
        /// write out, not as booleans.
        /// </summary>
        public string IterationNodeSelectedCssClass { get; set; }
        public string AreaNodeSelectedCssClass { get; set; }
        public bool CanLoadFeatureLinks { get; set; }
        public string DisplayFeatureLinksCheckedProperty { get; set; }
        public FiltersMenuViewModel FiltersMenuViewModel { get; set; }
        /// <summary>
        /// Orientation and grouping each come as the selected value plus the full list of options.
        /// </summary>
        public string SelectedTreeOrientation { get; set; }
        public List<SelectListItem> TreeOrientations { get; set; }
        public string SelectedTreeGrouping { get; set; }
        public List<SelectListItem> TreeGroupings { get; set; }
        public SelectionMenuViewModel SelectionMenuViewModel { get; set; }
        public int UnprioritizedItemsCount { get; set; }
        public bool SplitterState { get; set; }
    }
}
