/*
 * Creates work item actions on request, returning a new action object on every call. Each action
 * receives the column or state name the caller passes in, and all but ChangeStateAction also
 * receive the application context held by the factory.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Services.Actions
{
    public class WorkItemActionFactory : IWorkItemActionFactory
    {
        /// <summary>
        /// Set once in the constructor and passed on unchanged to each action that takes a context.
        /// The factory never reads it itself.
        /// </summary>
        private readonly IApplicationContext applicationContext;

        public WorkItemActionFactory(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        /// <summary>
        /// Each action gets the application context. Only the state actions work from the target
        /// state alone.
        /// </summary>
        public IWorkItemAction AssignmentOnColumnChange(Column nextColumn)
        {
            return new AssignmentOnColumnChangeAction(applicationContext, nextColumn);
        }

        /// <summary>
        /// This is the only column action that takes a FastTrackColumn instead of a Column.
        /// </summary>
        public IWorkItemAction AssignmentOnCustomBoardsColumnChange(FastTrackColumn nextColumn)
        {
            return new AssignmentOnCustomBoardsColumnChangeAction(applicationContext, nextColumn);
        }

        public IWorkItemAction ClearWorkRemainingOnColumnChange(Column nextColumn)
        {
            return new ClearWorkRemainingOnColumnChangeAction(applicationContext, nextColumn);
        }

        public IWorkItemAction ChangeStateAction(string state)
        {
            return new ChangeStateAction(state);
        }

        public IWorkItemAction ResetWorkRemainingWhenRequiredAction()
        {
            return new ResetWorkRemainingWhenRequiredAction(applicationContext);
        }

        public IWorkItemAction ChangeFastTrackStateAction(string fastTrackState)
        {
            // Unlike ChangeStateAction, this action receives the application context along with
            // the fast track state name.
            return new ChangeFastTrackStateAction(applicationContext, fastTrackState);
        }
    }
}
