/*
 * Checks every commitment transition against a project, first its work item type with
 * BacklogItemTypeValidator, then its From and To state names with StatesValidator for that type.
 */
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.ColumnItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.FeaturesItems
{
    public class CommitmentValidator
    {
        public void Validate(CommitmentTransitions commitment, IProject project)
        {
            // Both validators are created once and reused for every transition.
            var typeValidator = new BacklogItemTypeValidator();
            var statesValidator = new StatesValidator();

            // An empty commitment set runs no checks.
            foreach (var transition in commitment)
            {
                typeValidator.Validate(transition.WorkItemType, project);
                // Same checks as approval: type first, then its From and To states for that type.
                statesValidator.Validate(new[] { transition.From, transition.To }, transition.WorkItemType, project);
            }
        }
    }
}
