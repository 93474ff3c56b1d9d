using System.Collections.Generic;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Models.Context;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Actions;

namespace Pelvorix.AldaVio.Repositories
{
    /// <summary>
    /// Work item domain repository relative to application context.
    /// </summary>
    public interface IBacklogItemRepository
    {
        /// <summary>
        /// Save the given backlog item.
        /// </summary>
        /// <returns>
        /// Save a backlog item from its id.
        /// </returns>
        int Save(IBacklogItem item);

        /// <summary>
        /// Save the given backlog item using actions.
        /// </summary>
        void Save(IBacklogItem backlogItemToUpdate, IEnumerable<IWorkItemAction> actions);
        /// <summary>
        /// Duplicate the given backlog item.
        /// </summary>
        IBacklogItem Duplicate(IBacklogItem backlogItem);

        /// <summary>
        /// Update the given backlog items.
        /// </summary>
        void UpdateAll(List<IBacklogItem> backlogItems);

        /// <summary>
        /// Retrieve a backlog item from its id.
        /// </summary>
        /// <param name="backlogItemId">
        /// Backlog item id.
        /// </param>
        /// <returns>
        /// The backlog item.
        /// </returns>
        IBacklogItem GetBacklogItem(int backlogItemId);

        /// <summary>
        /// Retrieve the backlog items under the backlog taken in context.
        /// </summary>
        /// <param name="project">
        /// Take the current project set in the application context.
        /// </param>
        /// <param name="applicationContext">
        /// Take the actual context of the application
        /// </param>
        /// <returns>
        /// Collection of backlog item.
        /// </returns>
        BacklogItems GetBacklogItemsUnderBacklog(IProject project, IApplicationContext applicationContext);
        
        /// <summary>
        /// Retrieve the backlog items in the backlog taken in context.
        /// </summary>
        /// <param name="projectId">
        /// The selected project in the application.
        /// </param>
        /// <param name="backlogId">
        /// The selected backlog in the application.
        /// </param>
        /// <returns>
        /// Collection of backlog item.
        /// </returns>
        BacklogItems GetBacklogItemsFromBacklog(int projectId, int backlogId);

        /// <summary>
        /// Retrieve the backlog items marked as deleted.
        /// </summary>
        /// <param name="applicationContext">
        /// Take the actual context of the application
        /// </param>
        /// <returns>
        /// The list of deleted items.
        /// </returns>
        BacklogItems GetDeletedBacklogItems(IApplicationContext applicationContext);

        /// <summary>
        /// Retrieve all backlog items that are in estimation zone indexed per estimation value ranks.
        /// </summary>
        /// <returns>
        /// The backlogItems per estimated ranks.
        /// </returns>
        Dictionary<double, BacklogItems> GetEstimationZoneBacklogItems();

        /// <summary>
        /// Retrieve all descendant backlog items from the given backlog items ids.
        /// </summary>
        /// <param name="sourceBacklogItemIds">
        /// Given backlog items ids.
        /// </param>
        /// <returns>
        /// All backlog items descendants.
        /// </returns>
        BacklogItems GetDescendantBacklogItems(List<int> sourceBacklogItemIds);
    }
}
