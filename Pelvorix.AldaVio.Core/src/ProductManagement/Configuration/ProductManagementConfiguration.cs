namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    /// <summary>
    /// The levels and statistics switches of product management for one project. An empty top
    /// level means the two-level hierarchy.
    /// </summary>
    public class ProductManagementConfiguration
    {
        public string TopLevelWorkItemType { get; set; }
        public string SecondLevelWorkItemType { get; set; }
        public string[] ChildWorkItemTypes { get; set; }
        public bool ShowStatisticsOnTopLevel { get; set; }
        public bool ShowOverallStatisticsOnTopLevel { get; set; }
        public bool ShowEffortStatistics { get; set; }
        public bool ShowBusinessValueStatistics { get; set; }
    }
}
