using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.ColumnItems
{
    public class WorkItemTypeStateValidator
    {
        /// <summary>
        /// Checks the type first, then each of its states in the column.
        /// </summary>
        public void Validate(WorkItemTypeState workItemTypeState, IProject project)
        {
            var backlogItemTypeValidator = new BacklogItemTypeValidator();
            var statesValidator = new StatesValidator();

            // The states are validated against this type, so the type is validated first.
            backlogItemTypeValidator.Validate(workItemTypeState.BacklogItemType, project);
            statesValidator.Validate(workItemTypeState.States, workItemTypeState.BacklogItemType, project);
        }
    }
}
