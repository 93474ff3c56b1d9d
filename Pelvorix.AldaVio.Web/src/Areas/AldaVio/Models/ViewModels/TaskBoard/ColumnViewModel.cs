using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard
{
    /// <summary>
    /// The cards of one board column.
    /// </summary>
    public class ColumnViewModel
    {
        public string Type { get; set; }
        public List<CardItemViewModel> CardItems { get; set; }
        public int Count { get; set; }
        public string WidthCssClass { get; set; }
    }
}
