namespace Pelvorix.AldaVio.Domain.Services.Actions
{
    /// <summary>
    /// WorkItemAction interface.
    /// </summary>
    public interface IWorkItemAction
    {
        /// <summary>
        /// Executes the action to a given WorkItem.
        /// </summary>
        /// <param name="workItem">WorkItem to which the action will be executed.</param>
        void Execute(Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItem workItem);
    }
}
