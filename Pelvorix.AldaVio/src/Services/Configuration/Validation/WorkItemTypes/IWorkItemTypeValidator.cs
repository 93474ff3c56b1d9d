/*
 * Declares a void check of one visible work item type against a given project.
 */
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Services.Configuration.Validation.WorkItemTypes
{
    public interface IWorkItemTypeValidator
    {
        void Validate(VisibleWorkItemType workItemType, IProject project);
    }
}
