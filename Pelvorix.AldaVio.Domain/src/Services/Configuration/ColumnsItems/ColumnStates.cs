using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems
{
    /// <summary>
    /// The states a column holds, one entry per work item type.
    /// </summary>
    public class ColumnStates : List<WorkItemTypeState>
    {
        /// <summary>
        /// A type with no entry gets an entry with no states, so nothing of that type belongs to
        /// the column.
        /// </summary>
        public WorkItemTypeState GetWorkItemTypeStates(BacklogItemType backlogItemType)
        {
            return this.FirstOrDefault(columnState => columnState.BacklogItemType == backlogItemType.Name)
                ?? new WorkItemTypeState { BacklogItemType = backlogItemType.Name };
        }
    }
}
