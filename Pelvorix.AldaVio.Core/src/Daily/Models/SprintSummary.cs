using System;

namespace Pelvorix.AldaVio.Core.Daily.Models
{
    /// <summary>
    /// The iteration of the stand-up with its dates; the working days count Monday to Friday.
    /// </summary>
    public class SprintSummary
    {
        public int IterationId { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int WorkingDays { get; set; }

        /// <summary>
        /// Counts today; 0 once the iteration has ended or when it has no dates.
        /// </summary>
        public int WorkingDaysRemaining { get; set; }
    }
}
