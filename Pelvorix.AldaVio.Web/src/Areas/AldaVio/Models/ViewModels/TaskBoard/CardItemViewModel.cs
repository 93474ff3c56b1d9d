using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard
{
    /// <summary>
    /// One card on a board. AllowedColumns lists the indexes of the columns the card may move to,
    /// separated by commas.
    /// </summary>
    public class CardItemViewModel
    {
        public int Id { get; set; }
        public string IdTooltip { get; set; }
        public string Title { get; set; }
        public string Color { get; set; }
        public List<CustomFieldViewModel> CustomFields { get; set; }
        /// <summary>
        /// A card that may move to the first, third and fourth columns would hold "0,2,3".
        /// </summary>
        public string AllowedColumns { get; set; }
        public string TypeDescription { get; set; }
        public string StateColor { get; set; }
        public string StateTooltip { get; set; }
        public bool AllowsChildren { get; set; }
        public bool CanDelete { get; set; }
        public string AssignedTo { get; set; }
        public string State { get; set; }
        public string WorkItemType { get; set; }
        public string DoneCssClass { get; set; }
        public string InProgressCssClass { get; set; }
        /// <summary>
        /// Blocking is a flag, while expedite is a CSS class string the view writes out.
        /// </summary>
        public bool IsBlocked { get; set; }
        public string ExpediteCss { get; set; }
    }
}
