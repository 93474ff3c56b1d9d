namespace Pelvorix.AldaVio.Core.ProductManagement
{
    /// <summary>
    /// The user's view settings of the feature board, stored as one JSON value.
    /// </summary>
    public class BoardSettings
    {
        public string GroupingOption { get; set; }
        public string[] CollapsedColumns { get; set; }
    }
}
