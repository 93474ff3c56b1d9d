using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Services.Actions
{
    /// <summary>
    /// Action applied to a work item.
    /// </summary>
    public interface IWorkItemAction
    {
        /// <summary>
        /// Apply this action on the given work item.
        /// </summary>
        void Execute(WorkItem workItem);
    }
}
