using System.Linq;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.ColumnItems;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation
{
    public class StateConfigurationValidator
    {
        /// <summary>
        /// Checks each type, then the names of its coloured states, in list order.
        /// </summary>
        public void Validate(StateConfiguration stateConfiguration, IProject project)
        {
            var typeValidator = new BacklogItemTypeValidator();
            var statesValidator = new StatesValidator();

            // An empty configuration passes.
            foreach (var stateColors in stateConfiguration)
            {
                typeValidator.Validate(stateColors.WorkItemType, project);
                // Only state names are validated; the colours are not checked here.
                statesValidator.Validate(stateColors.States.Select(s => s.Name), stateColors.WorkItemType, project);
            }
        }
    }
}
