using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard
{
    /// <summary>
    /// The toolbar of the task board and the custom boards: iteration, area and team member
    /// choices and the column headers. The lists start empty.
    /// </summary>
    public class ToolbarViewModel
    {
        public ToolbarViewModel()
        {
            TeamMembers = new List<SelectListItem>();
            ColumnHeaders = new List<ColumnHeaderViewModel>();
        }

        public List<SelectListItem> Iterations { get; set; }
        public List<SelectListItem> Areas { get; set; }
        public List<SelectListItem> TeamMembers { get; set; }
        public List<ColumnHeaderViewModel> ColumnHeaders { get; set; }
    }
}
