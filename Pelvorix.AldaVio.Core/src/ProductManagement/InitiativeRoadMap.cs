using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    /// <summary>
    /// An initiative with its features for the roadmap; StartDate and EndDate span the dates of
    /// its features.
    /// </summary>
    public class InitiativeRoadMap
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string State { get; set; }
        public string AreaPath { get; set; }
        public string IterationPath { get; set; }
        public long BacklogPriority { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? TargetDate { get; set; }
        public List<Feature> Features { get; set; }
    }
}
