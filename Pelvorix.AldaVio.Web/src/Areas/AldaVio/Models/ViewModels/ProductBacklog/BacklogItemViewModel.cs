/*
 * Carries what a view needs to draw one backlog item card, including its custom fields and nested
 * child cards, which together form the item tree. The constructor starts both lists empty so views
 * can iterate them without null checks. The deletion class and tooltip are computed from CanDelete
 * rather than stored.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
    public class BacklogItemViewModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Color { get; set; }
        public int BacklogId { get; set; }
        public int AreaId { get; set; }
        public string WorkItemType { get; set; }
        /// <summary>
        /// Nullable, so an item may have no rank.
        /// </summary>
        public long? Rank { get; set; }
        public List<CustomFieldViewModel> CustomFields { get; set; }
        public List<BacklogItemViewModel> ChildBacklogItems { get; set; }
        public string AddChildLinkCssClass { get; set; }

        public bool CanDelete { get; set; }
        /// <summary>
        /// "deleteItem" when deletable, "undeletableItem" otherwise.
        /// </summary>
        public string DeletableClass { get { return !CanDelete ? "undeletableItem" : "deleteItem"; } }
        /// <summary>
        /// When deletion is not allowed, the CantDelete resource is formatted with the work item
        /// type and state, so both should be set before this is read. Otherwise the recycle bin
        /// text is used.
        /// </summary>
        public string DeletableTitle { get { return !CanDelete ? string.Format(Resources.CantDelete, WorkItemType, State) : Resources.RecycleBin; } }
        public MvcHtmlString BacklogLink { get; set; }
        public MvcHtmlString AreaLink { get; set; }
        public string AssignedTo { get; set; }
        public string State { get; set; }
        public string DoneCssClass { get; set; }
        public string BacklogName { get; set; }
        public string BacklogNameClass { get; set; }
        public string AreaName { get; set; }
        public string AreaNameClass { get; set; }
        public bool DisplayFeatureLinks { get; set; }
        public string StateLetter { get; set; }
        public string StateColor { get; set; }
        public List<SelectListItem> AllowedStates { get; set; }
        public string InProgressCssClass { get; set; }
        public string SortableDisabledClass { get; set; }
        public int FeatureId { get; set; }
        public string FeatureTitle { get; set; }
        public bool IsBlocked { get; set; }
        public string ExpandCollapseCssClass { get; set; }
        public List<string> ChildItemTemplates { get; set; }
        public string TeamField { get; set; }

        public BacklogItemViewModel()
        {
            CustomFields = new List<CustomFieldViewModel>();
            ChildBacklogItems = new List<BacklogItemViewModel>();
        }
    }
}
