/*
 * Checks that a work item type name exists in the project. If it doesn't, throws a
 * ConfigurationValidationException; a known name returns with no effect.
 */
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation
{
    public class BacklogItemTypeValidator
    {
        public void Validate(string backlogItemTypeName, IProject project)
        {
            // An empty or null name gets its own message. Any other unknown name is reported with
            // the project name.
            if (!project.ContainsType(backlogItemTypeName))
            {
                string exceptionMessage;
                // Reached only after ContainsType has rejected the name. A whitespace-only name is
                // not empty here, so it takes the other branch.
                if (string.IsNullOrEmpty(backlogItemTypeName))
                {
                    exceptionMessage = Resources.EmptyBacklogItemType;
                }
                else
                {
                    // The project name is format argument 0 and the rejected type name is argument
                    // 1.
                    exceptionMessage = string.Format(Resources.InvalidWorkItemType,
                        project.Name,
                        backlogItemTypeName);
                }
                throw new ConfigurationValidationException(exceptionMessage);
            }
        }
    }
}
