using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard
{
    /// <summary>
    /// The contents of a board: parent rows and the columns of items without a parent, the
    /// expedited ones apart on a custom board.
    /// </summary>
    public class ParentItemsViewModel
    {
        public ColumnHeadersViewModel ColumnHeaders { get; set; }
        public List<ParentItemViewModel> ParentItems { get; set; }
        public List<ColumnViewModel> OtherWorkItems { get; set; }
        public List<ParentItemViewModel> ExpediteParentItems { get; set; }
        public List<ColumnViewModel> ExpediteOtherWorkItems { get; set; }
        public int IterationId { get; set; }
        public bool ShowSelectBoardMessage { get; set; }
        public string WidthCssClass { get; set; }
    }
}
