/*
 * Checks each approval transition by first validating its work item type against the project and
 * then checking its from and to states for that type.
 */
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.ColumnItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.FeaturesItems
{
    public class ApprovalValidator
    {
        public void Validate(ApprovalTransitions approval, IProject project)
        {
            var typeValidator = new BacklogItemTypeValidator();
            var statesValidator = new StatesValidator();

            foreach (var transition in approval)
            {
                typeValidator.Validate(transition.WorkItemType, project);
                // Both states are checked together as one array, in the context of the
                // transition's own work item type.
                statesValidator.Validate(new[] { transition.From, transition.To }, transition.WorkItemType, project);
            }
        }
    }
}
