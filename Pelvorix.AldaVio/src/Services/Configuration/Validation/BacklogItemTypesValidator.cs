/*
 * Checks that each listed visible work item type's name exists in the project, reusing one
 * BacklogItemTypeValidator. A throw on one name leaves the rest unchecked, and an empty list
 * passes.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Services.Configuration.Validation
{
    public class BacklogItemTypesValidator
    {
        public void Validate(List<VisibleWorkItemType> backlogItemTypes, IProject project)
        {
            var backlogItemTypeValidator = new BacklogItemTypeValidator();
            foreach (var backlogItemType in backlogItemTypes)
            {
                backlogItemTypeValidator.Validate(backlogItemType.Name, project);
            }
        }
    }
}
