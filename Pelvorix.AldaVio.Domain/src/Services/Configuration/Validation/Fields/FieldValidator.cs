using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.Fields
{
    public class FieldValidator
    {
        /// <summary>
        /// Stops at the first field the type lacks. An empty sequence passes.
        /// </summary>
        public void Validate(IEnumerable<string> fields, string workItemType, IProject project)
        {
            foreach (var field in fields)
            {
                Validate(field, workItemType, project);
            }
        }

        public void Validate(string field, string workItemType, IProject project)
        {
            // Fields are checked per work item type; a field present on another type still fails
            // here.
            if (!project.ContainsField(field, workItemType))
            {
                // The message names both the field and the work item type.
                throw new ConfigurationValidationException(string.Format(Resources.FieldNotInWorkItemType, field, workItemType));
            }
        }
    }
}
