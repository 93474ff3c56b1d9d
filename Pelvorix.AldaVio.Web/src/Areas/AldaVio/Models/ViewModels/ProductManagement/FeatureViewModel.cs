using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement
{
    /// <summary>
    /// One feature on the product management page, with its dates, state, effort totals and child
    /// backlog items.
    /// </summary>
    public class FeatureViewModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string AcceptanceCriteria { get; set; }
        /// <summary>
        /// Dates are strings, so any formatting happens before they are set. Duration is held
        /// separately and is not computed from them.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public int Duration { get; set; }
        public string DatesTooltip { get; set; }
        public string DatesCssClass { get; set; }
        public string ChildLinkType { get; set; }
        public string OpenedClass { get; set; }
        public string CompletedWorkItemsCheckboxClass { get; set; }
        public string CompletedWorkItemsFeatureClass { get; set; }
        public string State { get; set; }
        public string StateLetter { get; set; }
        public string StateColor { get; set; }
        public List<SelectListItem> AllowedStates { get; set; }
        public List<BacklogItemViewModel> BacklogItemViewModels { get; set; }
        public string DeletableTitle { get; set; }
        public string DeletableClass { get; set; }
        public List<SelectListItem> ChildWorkItemTypes { get; set; }
        public string SelectedChildWorkItemType { get; set; }
        /// <summary>
        /// Nothing here derives CompletedPercentage from the two effort totals. Whoever sets the
        /// totals must set the percentage as well to keep them consistent.
        /// </summary>
        public double CompletedEffort { get; set; }
        public double TotalEffort { get; set; }
        public double CompletedPercentage { get; set; }
    }
}
