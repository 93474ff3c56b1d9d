using System;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    /// <summary>
    /// A feature as shown in product management; Area and Iteration hold the last path segment,
    /// AreaPath and IterationPath the full path.
    /// </summary>
    public class Feature
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
        public bool IsComplete { get; set; }
        public string Area { get; set; }
        public string AreaPath { get; set; }
        public int AreaId { get; set; }
        public string Iteration { get; set; }
        public string IterationPath { get; set; }
        public int IterationId { get; set; }
        public long BacklogPriority { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
