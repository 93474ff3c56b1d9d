using System;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    /// <summary>
    /// A top-level work item of the three-level hierarchy; TargetDate comes from the feature end
    /// date field.
    /// </summary>
    public class Initiative
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
        public bool IsComplete { get; set; }
        public string AreaPath { get; set; }
        public string IterationPath { get; set; }
        public long BacklogPriority { get; set; }
        public DateTime? TargetDate { get; set; }
    }
}
