/*
 * Validates one visible work item type against a project. It checks the type name first, then the
 * assignment and description fields, and the blocked field only when one is set. It stops at the
 * first validator that throws.
 */
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using Pelvorix.AldaVio.Domain.Services.Configuration.Validation.Fields;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.WorkItemTypes
{
    public class WorkItemTypeValidator : IWorkItemTypeValidator
    {
        public void Validate(VisibleWorkItemType workItemType, IProject project)
        {
            var backlogItemTypeValidator = new BacklogItemTypeValidator();
            var fieldValidator = new FieldValidator();

            backlogItemTypeValidator.Validate(workItemType.Name, project);
            fieldValidator.Validate(workItemType.AssignmentField, workItemType.Name, project);
            fieldValidator.Validate(workItemType.DescriptionField, workItemType.Name, project);
            // The blocked field is optional, so a null or empty value is skipped rather than
            // checked.
            if (!string.IsNullOrEmpty(workItemType.BlockedField))
            {
                fieldValidator.Validate(workItemType.BlockedField, workItemType.Name, project);
            }
        }
    }
}
