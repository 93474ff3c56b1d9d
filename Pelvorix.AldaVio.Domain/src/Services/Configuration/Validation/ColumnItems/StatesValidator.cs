/*
 * Ensures every listed state is allowed for the work item type in the project. It throws
 * ConfigurationValidationException naming the first state the project rejects.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.ColumnItems
{
    public class StatesValidator
    {
        public void Validate(IEnumerable<string> states, string workItemType, IProject project)
        {
            // Where is lazy, so states after the first rejected one are never checked. An empty
            // list passes.
            foreach (var state in states.Where(state => !project.AllowsStateFor(state, workItemType)))
            {
                throw new ConfigurationValidationException(string.Format(Resources.UndefinedState, state, workItemType));
            }
        }
    }
}
