using System.Collections.Generic;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Services.Actions;
using Pelvorix.AldaVio.Services.Configuration;

namespace Pelvorix.AldaVio.Services
{
    /// <summary>
    /// Service that moves, approves, deletes and changes the state of backlog items.
    /// </summary>
    public interface IBacklogItemService
    {
        /// <summary>
        /// Transfer the specified backlog items.
        /// </summary>
        /// <param name="backlogItems">
        /// The backlog items to be transfered.
        /// </param>
        /// <param name="idsToTransfer">
        /// Ids of the work item to transfer.
        /// </param>
        /// <param name="newBacklog">
        /// The new backlog in which to put the backlog items.
        /// </param>
        void TransferBacklogItems(BacklogItems backlogItems, List<int> idsToTransfer, Backlog newBacklog);

        /// <summary>
        /// Transfer the specified backlog items.
        /// </summary>
        /// <param name="backlogItems">
        /// The backlog items to be transfered.
        /// </param>
        /// <param name="newBacklog">
        /// The new backlog in which to put the backlog items.
        /// </param>
        void TransferBacklogItems(BacklogItems backlogItems, Backlog newBacklog);

        /// <summary>
        /// Update the project workflow state.
        /// </summary>
        /// <param name="backlogItem">
        /// The work item used to change state.
        /// </param>
        /// <param name="state">
        /// The state to be set.
        /// </param>
        void UpdateState(IBacklogItem backlogItem, string state, string columnType);

        /// <summary>
        /// Set the workflow state to 'approved' for the given id.
        /// </summary>
        /// <param name="backlogItems">
        /// The backlog items to be transfered.
        /// </param>
        /// <param name="id">
        /// The id to work on.
        /// if id is -1 then all the selected id will be approved.
        /// </param>
        void ApproveBacklogItem(BacklogItems backlogItems, int id, IConfigurationEngine configurationEngine);

        /// <summary>
        /// Moves the given backlog items to the new area. This overload takes no id list, so every
        /// item in the collection is moved. Use the overloads above to move items to a different
        /// backlog instead.
        /// </summary>
        void TransferBacklogItems(BacklogItems backlogItemsToUpdate, Area newArea);

        /// <summary>
        /// Deletes the backlog items whose ids are in idsToDelete, taken from the given collection.
        /// The configuration engine is passed in, and it is the component that decides through
        /// CanBeDeleted whether an item may be deleted.
        /// </summary>
        void DeleteBacklogItems(BacklogItems backlogItems, List<int> idsToDelete, IConfigurationEngine configurationEngine);
    }
}
