/*
 * Applies a per-type validator to each visible work item type, in list order. The default
 * constructor supplies WorkItemTypeValidator, and the other constructor accepts any
 * IWorkItemTypeValidator.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.WorkItemTypes
{
    public class WorkItemTypesValidator
    {
        private readonly IWorkItemTypeValidator workItemTypeValidator;

        public WorkItemTypesValidator()
            : this(new WorkItemTypeValidator())
        {
        }

        public WorkItemTypesValidator(IWorkItemTypeValidator workItemTypeValidator)
        {
            this.workItemTypeValidator = workItemTypeValidator;
        }

        public void Validate(List<VisibleWorkItemType> workItemTypes, IProject project)
        {
            // A throw for one type stops List.ForEach, so later types go unchecked.
            workItemTypes.ForEach(wit => workItemTypeValidator.Validate(wit, project));
        }
    }
}
