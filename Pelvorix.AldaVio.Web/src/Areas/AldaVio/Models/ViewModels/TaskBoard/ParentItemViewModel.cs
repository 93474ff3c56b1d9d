using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard
{
    /// <summary>
    /// One parent row of a board: the parent item and the columns with its children's cards.
    /// </summary>
    public class ParentItemViewModel
    {
        public BacklogItemViewModel BacklogItem { get; set; }
        public IList<ColumnViewModel> Columns { get; set; }
        public bool AllowsChildren { get; set; }
        public bool CanDelete { get; set; }
        public string WorkItemType { get; set; }
        public string State { get; set; }
        public string DoneCssClass { get; set; }
        public string ExpandCollapseCssClass { get; set; }
        public List<string> ChildItemTemplates { get; set; }
        public string ExpediteCss { get; set; }
    }
}
