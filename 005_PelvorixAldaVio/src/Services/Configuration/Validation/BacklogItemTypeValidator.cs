using Pelvorix.AldaVio.Exceptions;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Properties;

namespace Pelvorix.AldaVio.Services.Configuration.Validation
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
                if (string.IsNullOrEmpty(backlogItemTypeName))
                {
                    exceptionMessage = Resources.EmptyBacklogItemType;
                }
                else
                {
                    exceptionMessage = string.Format(Resources.InvalidWorkItemType,
                        project.Name,
                        backlogItemTypeName);
                }
                throw new ConfigurationValidationException(exceptionMessage);
            }
        }
    }
}
