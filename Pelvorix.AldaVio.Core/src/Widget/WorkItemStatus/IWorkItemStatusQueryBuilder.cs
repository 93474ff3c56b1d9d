/*
 * Turns a work item status configuration and a project configuration into a work item query.
 */
namespace Pelvorix.AldaVio.Core.Widget.WorkItemStatus
{
    using Pelvorix.AldaVio.Core.Configuration;
    using Pelvorix.AldaVio.Core.Tfs;

    public interface IWorkItemStatusQueryBuilder
    {
        WorkItemQuery BuildQuery(WorkItemStatusConfiguration configuration, ProjectConfiguration projectConfig);
    }
}
