/*
 * Holds one point of a planned-backlog sunset graph: planned and done values split into optional,
 * important and mandatory, two trend values, and the backlog the point belongs to.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Services.SunsetGraph
{
    public class SunsetGraphPlannedBacklogPoint
    {
        public string IterationName { get; set; }
        public string IterationPath { get; set; }
        public double PlannedOptional { get; set; }
        public double PlannedImportant { get; set; }
        public double PlannedMandatory { get; set; }
        public double DoneOptional { get; set; }
        public double DoneImportant { get; set; }
        public double DoneMandatory { get; set; }
        public double OptimisticTrend { get; set; }
        public double PessimisticTrend { get; set; }
        public Backlog Backlog { get; set; }
        /// <summary>
        /// Computed on each read, not stored: done values of 2, 3 and 5 give 10.
        /// </summary>
        public double TotalDone => DoneOptional + DoneImportant + DoneMandatory;

        public SunsetGraphPlannedBacklogPoint()
        {
        }
    }
}
