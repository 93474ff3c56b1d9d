using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// An iteration node of the project: its dates, its details and the iterations below it.
    /// </summary>
    public class Backlog
    {
        public Backlog()
        {
            ChildBacklogs = new List<Backlog>();
        }

        public int Id { get; set; }

        public string Guid { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public int Level { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public IterationDetails Details { get; set; }

        public List<Backlog> ChildBacklogs { get; private set; }

        /// <summary>
        /// Moves the items into this iteration.
        /// </summary>
        public void Assign(IEnumerable<IBacklogItem> backlogItems)
        {
            foreach (var backlogItem in backlogItems)
                backlogItem.IterationId = Id;
        }

        /// <summary>
        /// An iteration is past once its end date is before today; one without dates never is.
        /// </summary>
        public bool IsPast()
        {
            return EndDate.HasValue && EndDate.Value.Date < DateTime.Today;
        }

        public bool IsCurrent()
        {
            return StartDate.HasValue && EndDate.HasValue && StartDate.Value.Date <= DateTime.Today && DateTime.Today <= EndDate.Value.Date;
        }

        public bool IsPastOrCurrent()
        {
            return IsPast() || IsCurrent();
        }

        /// <summary>
        /// The iteration's name, as the iteration lists show it.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
