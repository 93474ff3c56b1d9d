using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Model
{
    /// <summary>
    /// A work item as a card on a board. ColumnId is the column the card sits in, Guid.Empty when
    /// no column shows its state; Fields holds the values of the card type's configured fields.
    /// </summary>
    public class BoardCard
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string State { get; set; }
        public Guid ColumnId { get; set; }
        public long BacklogPriority { get; set; }
        public string AssignedTo { get; set; }

        /// <summary>
        /// The team member's id when the assignee is in the team, for the avatar; null otherwise.
        /// </summary>
        public Guid? AssignedToId { get; set; }

        public string[] Tags { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public IDictionary<string, object> Fields { get; set; }
    }
}
