using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Repositories;
using Pelvorix.AldaVio.Services;
using Pelvorix.AldaVio.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Models.Context;

namespace Pelvorix.AldaVio.Services.Actions
{
    public class WorkItemActionFactory : IWorkItemActionFactory
    {
        private readonly IApplicationContext applicationContext;

        public WorkItemActionFactory(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        /// <summary>
        /// Each action gets the application context. Only ChangeStateAction works from the target
        /// state alone.
        /// </summary>
        public IWorkItemAction AssignmentOnColumnChange(Column nextColumn)
        {
            return new AssignmentOnColumnChangeAction(applicationContext, nextColumn);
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
    }
}
