using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Mappers;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Actions;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Services
{
    /// <summary>
    /// The changes that moving an item to a state, a task board column or a custom board column
    /// makes to its work item.
    /// </summary>
    public class StateUpdateService : IStateUpdateService
    {
        private readonly IWorkItemActionFactory workItemActionFactory;
        private readonly IConfigurationEngine configurationEngine;

        public StateUpdateService(IWorkItemActionFactory workItemActionFactory, IConfigurationEngine configurationEngine)
        {
            this.workItemActionFactory = workItemActionFactory;
            this.configurationEngine = configurationEngine;
        }

        public IEnumerable<IWorkItemAction> BuildActions(string state)
        {
            // The work-remaining reset follows the state change in the list. Whether a reset is
            // needed is left to the action.
            return new List<IWorkItemAction>
            {
                workItemActionFactory.ChangeStateAction(state),
                workItemActionFactory.ResetWorkRemainingWhenRequiredAction()
            };
        }

        /// <summary>
        /// Without a column of that type only the state changes.
        /// </summary>
        public IEnumerable<IWorkItemAction> BuildActions(string state, string columnType)
        {
            // An empty column type skips the lookup. GetColumn may still return null, and then
            // only the state actions remain.
            var column = string.IsNullOrEmpty(columnType) ? null : configurationEngine.GetColumn(columnType);
            // The state actions are copied into a new list so the column actions can be appended
            // after them.
            var actions = new List<IWorkItemAction>(BuildActions(state));
            if (column != null)
            {
                actions.Add(workItemActionFactory.AssignmentOnColumnChange(column));
                actions.Add(workItemActionFactory.ClearWorkRemainingOnColumnChange(column));
            }
            return actions;
        }

        /// <summary>
        /// The column's name and the expedite flag together form the fast track state value.
        /// </summary>
        public IEnumerable<IWorkItemAction> BuildFastTrackActions(string state, FastTrackColumn column, bool isExpedite)
        {
            return new List<IWorkItemAction>
            {
                workItemActionFactory.ChangeStateAction(state),
                workItemActionFactory.AssignmentOnCustomBoardsColumnChange(column),
                workItemActionFactory.ChangeFastTrackStateAction(FastTrackStateValue.Of(column.Name, isExpedite))
            };
        }

        /// <summary>
        /// Only the fast track value changes. The work item's state is left as it is.
        /// </summary>
        public IEnumerable<IWorkItemAction> BuildFastTrackExpediteActions(string fastTrackState, bool isExpedite)
        {
            return new List<IWorkItemAction> { workItemActionFactory.ChangeFastTrackStateAction(FastTrackStateValue.Of(fastTrackState, isExpedite)) };
        }
    }
}
