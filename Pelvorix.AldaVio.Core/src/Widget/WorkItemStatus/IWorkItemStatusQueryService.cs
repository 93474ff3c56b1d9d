/*
 * Returns the work item status items for a configuration under a project configuration.
 */
namespace Pelvorix.AldaVio.Core.Widget.WorkItemStatus
{
    using System.Collections.Generic;

    using Pelvorix.AldaVio.Core.Configuration;

    public interface IWorkItemStatusQueryService
    {
        IEnumerable<WorkItemStatusItem> GetWorkItemStatusItems(WorkItemStatusConfiguration data, ProjectConfiguration projectConfig);
    }
}
