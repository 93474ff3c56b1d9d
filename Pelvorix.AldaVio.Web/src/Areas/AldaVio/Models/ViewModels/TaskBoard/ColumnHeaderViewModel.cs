namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard
{
    /// <summary>
    /// The header of one board column, with the least and most items it should hold.
    /// </summary>
    public class ColumnHeaderViewModel
    {
        public string Title { get; set; }
        public string ColumnType { get; set; }
        public int MinimumItems { get; set; }
        public int MaximumItems { get; set; }
        public string UnmappedItemsCssClass { get; set; }
    }
}
