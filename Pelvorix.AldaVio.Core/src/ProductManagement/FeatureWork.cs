using System;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    /// <summary>
    /// A child work item of a feature; IterationStart and IterationEnd are the dates of its
    /// iteration.
    /// </summary>
    public class FeatureWork
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
        public string Area { get; set; }
        public string AreaPath { get; set; }
        public string Iteration { get; set; }
        public string IterationPath { get; set; }
        public DateTime? IterationStart { get; set; }
        public DateTime? IterationEnd { get; set; }
        public string Severity { get; set; }
        /// <summary>
        /// Each Has flag tells whether the field is present, apart from its value. HasEffort with a
        /// null Effort counts as unestimated.
        /// </summary>
        public bool HasSeverity { get; set; }
        public long BacklogPriority { get; set; }
        public bool IsDone { get; set; }
        public double? Effort { get; set; }
        public bool HasEffort { get; set; }
        /// <summary>
        /// An empty business value is 0, which puts the item in the optional band.
        /// </summary>
        public int BusinessValue { get; set; }
        public bool HasBusinessValue { get; set; }
    }
}
