using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// A column of a custom board: its work-in-progress limits, the state it maps each work item
    /// type to, and what happens to the assignee when a card enters it.
    /// </summary>
    public class FastTrackColumn
    {
        public FastTrackColumn()
        {
            States = new List<FastTrackColumnState>();
        }

        public string Name { get; set; }

        public int MinimumLimit { get; set; }

        public int MaximumLimit { get; set; }

        public FastTrackColumnAssignmentOption AssignmentOption { get; set; }

        public List<FastTrackColumnState> States { get; set; }

        /// <summary>
        /// A column takes an item whose type it maps to the item's current state.
        /// </summary>
        public bool Accepts(IBacklogItem backlogItem)
        {
            return States.Any(s => s.WorkItemType == backlogItem.BacklogItemType.Name && s.SelectedState == backlogItem.State);
        }
    }
}
