/*
 * Carries settings for the product management admin settings as plain data with no logic. It holds
 * three lists of selectable work item types, for top, second and child levels, plus four flags
 * choosing which statistics are shown.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    public class ProductManagementAdminModel
    {
        public IList<SelectableWorkItemType> TopLevelWorkItemOptions { get; set; }
        public IList<SelectableWorkItemType> SecondLevelWorkItemOptions { get; set; }
        public IList<SelectableWorkItemType> ChildWorkItemOptions { get; set; }
        public bool ShowStatisticsOnTopLevel { get; set; }
        public bool ShowOverallStatisticsOnTopLevel { get; set; }
        public bool ShowEffortStatistics { get; set; }
        public bool ShowBusinessValueStatistics { get; set; }
    }
}
