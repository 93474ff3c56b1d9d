/*
 * Confirms that a work item type name exists in the project, and otherwise throws a
 * ConfigurationValidationException naming the project and the type.
 */
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Projects;
using System;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation
{
    class BaseWorkItemTypeValidator
    {
        public void Validate(string backlogItemTypeName, IProject project)
        {
            // A null or empty name means no type is configured, and it passes without a lookup.
            if (String.IsNullOrEmpty(backlogItemTypeName))
            {
                return;
            }

            if (project.ContainsType(backlogItemTypeName))
            {
                return;
            }

            throw new ConfigurationValidationException(String.Format(Properties.Resources.InvalidWorkItemType, project.Name, backlogItemTypeName));
        }
    }
}
