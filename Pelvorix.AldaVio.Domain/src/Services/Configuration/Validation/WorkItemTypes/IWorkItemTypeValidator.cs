/*
 * Checks one configured visible work item type against a project and returns nothing to the
 * caller.
 */
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Validation.WorkItemTypes
{
    public interface IWorkItemTypeValidator
    {
        void Validate(VisibleWorkItemType workItemType, IProject project);
    }
}
