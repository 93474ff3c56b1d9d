namespace Pelvorix.AldaVio.Core.ProductManagement.Statistics
{
    /// <summary>
    /// Totals over the children of one feature, or over the features of one initiative. The
    /// Optional, Important and Mandatory efforts split the effort by business value, using the
    /// project's sunset graph bounds.
    /// </summary>
    public class ChildrenStatistics
    {
        /// <summary>
        /// The feature or initiative the totals belong to.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// False for computed totals; the client shows stale statistics when it is true.
        /// </summary>
        public bool IsStale { get; set; }

        public int NumberOfChildren { get; set; }
        public int NumberOfOpenBugs { get; set; }
        public int NumberUnestimated { get; set; }

        public int NumberWithEffort { get; set; }
        public double TotalEffort { get; set; }
        public int NumberWithEffortCompleted { get; set; }
        public double TotalEffortCompleted { get; set; }

        public int NumberWithValue { get; set; }
        public int TotalValue { get; set; }
        public int NumberWithValueCompleted { get; set; }
        public int TotalValueCompleted { get; set; }

        public double TotalOptionalEffort { get; set; }
        public double TotalOptionalCompletedEffort { get; set; }
        public double TotalImportantEffort { get; set; }
        public double TotalImportantCompletedEffort { get; set; }
        public double TotalMandatoryEffort { get; set; }
        public double TotalMandatoryCompletedEffort { get; set; }
    }
}
