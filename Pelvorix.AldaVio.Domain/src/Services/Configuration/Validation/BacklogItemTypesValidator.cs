/*
 * Checks each visible work item type name against the project in list order, reusing one
 * BacklogItemTypeValidator instance for all of them.
 */
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation
{
    public class BacklogItemTypesValidator
    {
        public void Validate(List<VisibleWorkItemType> backlogItemTypes, IProject project)
        {
            var validator = new BacklogItemTypeValidator();
            foreach (var backlogItemType in backlogItemTypes)
            {
                validator.Validate(backlogItemType.Name, project);
            }
        }
    }
}
