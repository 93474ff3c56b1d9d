using Pelvorix.AldaVio.Domain.Models;
using System.Collections.Generic;

#nullable enable
namespace Pelvorix.AldaVio.Domain.Services
{
    /// <summary>
    /// Operations that move, delete or change the state of backlog items.
    /// </summary>
    public interface IBacklogItemService
    {
        /// <summary>
        /// Transfer backlog items.
        /// </summary>
        /// <param name="backlogItems">Backlog items.</param>
        /// <param name="idsToTransfer">Ids to transfer.</param>
        /// <param name="newBacklog">New backlog.</param>
        void TransferBacklogItems(BacklogItems backlogItems, IEnumerable<int> idsToTransfer, Backlog newBacklog);

        /// <summary>
        /// Update the state of a backlog item.
        /// </summary>
        /// <param name="backlogItem">Backlog item.</param>
        /// <param name="state">New state.</param>
        /// <param name="columnType">Column type.</param>
        void UpdateState(IBacklogItem backlogItem, string state, string columnType);

        /// <summary>
        /// Updates the state.
        /// </summary>
        /// <param name="backlogItemToUpdate">Backlog item to update.</param>
        /// <param name="state">The new state.</param>
        /// <param name="column">The column.</param>
        void UpdateFastTrackState(IBacklogItem backlogItemToUpdate, string state, FastTrackColumn column);

        /// <summary>
        /// Toggles the expedidate action.
        /// </summary>
        /// <param name="backlogItemToUpdate">Backlog item to update.</param>
        void ToggleExpedidate(IBacklogItem backlogItemToUpdate);

        /// <summary>
        /// Transfer backlog items.
        /// </summary>
        /// <param name="backlogItems">Backlog items.</param>
        /// <param name="idsToTransfer">Ids to transfer.</param>
        /// <param name="newArea">New area.</param>
        void TransferBacklogItems(BacklogItems backlogItems, IEnumerable<int> idsToTransfer, Area newArea);

        /// <summary>
        /// Transfer backlog items.
        /// </summary>
        /// <param name="backlogItems">Backlog items.</param>
        /// <param name="idsToTransfer">Ids to transfer.</param>
        /// <param name="newTeamField">New team field.</param>
        void TransferBacklogItems(BacklogItems backlogItems, IEnumerable<int> idsToTransfer, TeamField newTeamField);

        /// <summary>
        /// Delete backlog items.
        /// </summary>
        /// <param name="backlogItems">All backlog items.</param>
        /// <param name="idsToDelete">Ids to delete.</param>
        void DeleteBacklogItems(BacklogItems backlogItems, List<int> idsToDelete);

        /// <summary>
        /// Updates the state.
        /// </summary>
        /// <param name="backlogItemToUpdate">Backlog item to update.</param>
        /// <param name="state">The new state.</param>
        void UpdateState(IBacklogItem backlogItemToUpdate, string state);
    }
}
