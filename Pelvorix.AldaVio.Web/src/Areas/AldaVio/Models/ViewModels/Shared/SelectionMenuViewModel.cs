using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared
{
    /// <summary>
    /// The menu of actions on the selected items, with the iteration and area trees to move them
    /// to.
    /// </summary>
    public class SelectionMenuViewModel
    {
        public bool ShowLinkToFeatureMenu { get; set; }
        public SelectTreeItem Iterations { get; set; }
        public SelectTreeItem Areas { get; set; }
        public List<SelectListItem> SelectionMenuItems { get; set; }
        public int SelectedAreaId { get; set; }
    }
}
