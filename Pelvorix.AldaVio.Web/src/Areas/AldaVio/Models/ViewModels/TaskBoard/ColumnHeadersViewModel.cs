using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard
{
    /// <summary>
    /// The column headers of a board, with the name of the board they come from.
    /// </summary>
    public class ColumnHeadersViewModel : List<ColumnHeaderViewModel>
    {
        public ColumnHeadersViewModel(IEnumerable<ColumnHeaderViewModel> columnHeaders)
            : base(columnHeaders)
        {
        }

        public string BoardConfiguration { get; set; }
        public string BoardConfigurationTooltip { get; set; }
    }
}
