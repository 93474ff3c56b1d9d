using System;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    /// <summary>
    /// Maps the sort options of the product management page to the value a feature's children are
    /// ordered by.
    /// </summary>
    public static class FeatureWorkSorting
    {
        /// <summary>
        /// "effort", "value" and "schedule" sort by effort, business value and iteration start;
        /// "priority" and anything else sort by backlog priority.
        /// </summary>
        public static Func<FeatureWork, object> GetSorting(string sortBy)
        {
            switch (sortBy)
            {
                case "effort":
                    return x => x.Effort;
                case "value":
                    return x => x.BusinessValue;
                case "schedule":
                    return x => x.IterationStart;
                default:
                    return x => x.BacklogPriority;
            }
        }
    }
}
