using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Actions;
using System.Collections.Generic;

#nullable enable
namespace Pelvorix.AldaVio.Domain.Repositories
{
    /// <summary>
    /// Persistence for backlog items.
    /// </summary>
    public interface IBacklogItemRepository
    {
        /// <summary>
        /// The returned int is the saved item's id.
        /// </summary>
        int Save(IBacklogItem item);

        /// <summary>
        /// The actions are applied as part of the save, so their order can matter.
        /// </summary>
        void Save(IBacklogItem backlogItemToUpdate, IEnumerable<IWorkItemAction> actions);

        IBacklogItem Duplicate(IBacklogItem backlogItem);

        /// <summary>
        /// Takes a List, so callers must materialize the items before updating.
        /// </summary>
        void UpdateAll(List<IBacklogItem> backlogItems);

        IBacklogItem GetBacklogItem(int backlogItemId);

        BacklogItems GetBacklogItemsUnderBacklog();

        BacklogItems GetBacklogItemsUnderBacklog(string projectName, string teamId, bool ignoreTeamClassification, int iterationId, int areaId, string teamField, string teamFieldReferenceName);

        /// <summary>
        /// Groups items by a double key, one group per estimate value.
        /// </summary>
        Dictionary<double, BacklogItems> GetEstimationBoardBacklogItems();

        /// <summary>
        /// Given several backlog items, returns the dependent ones and the parent.
        /// </summary>
        /// <param name="backlogItemIds">Backlog item ids.</param>
        /// <returns>All the hierarchy given backlog items.</returns>
        BacklogItems GetBacklogItemHierarchyToMove(IEnumerable<int> backlogItemIds);

        /// <summary>
        /// Given a backlog item returns its parent id.
        /// </summary>
        /// <param name="backlogItemId">Backlog item id.</param>
        /// <returns>The parent id for given backlog item.</returns>
        int GetParentId(int backlogItemId);
    }
}
