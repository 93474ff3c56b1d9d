/*
 * Moves backlog items to another backlog, area or team field, hides items on deletion, and changes
 * their workflow state, with every write going through the backlog item repository. Transfers pick
 * the requested items out of the given collection, assign them to the target, then save each one.
 * State changes ask the state update service for a set of work item actions and hand them to the
 * repository's Save together with the item. Deletion and expedite toggling first widen the
 * selection to include the direct children of the chosen items, then run each item through the
 * same build-actions-and-save path.
 */
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.CommonExtensions;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Actions;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Services
{
    public class BacklogItemService : IBacklogItemService
    {
        private readonly IStateUpdateService _stateUpdateService;
        private readonly IBacklogItemRepository _backlogItemRepository;
        private readonly IConfigurationEngine _configurationEngine;

        public BacklogItemService(IBacklogItemRepository backlogItemRepository,
            IStateUpdateService stateUpdateService,
            IConfigurationEngine configurationEngine)
        {
            _stateUpdateService = stateUpdateService;
            _configurationEngine = configurationEngine;
            _backlogItemRepository = backlogItemRepository;
        }

        public void TransferBacklogItems(BacklogItems backlogItems, IEnumerable<int> idsToTransfer, Backlog newBacklog)
        {
            List<IBacklogItem> backlogItemsToMove = backlogItems.GetBacklogItemsToMove(idsToTransfer).ToList();

            if (backlogItemsToMove == null)
                throw new AldaVioException(Resources.DoneWorkItemsCannotBeMoved);

            // An id list that matches no movable items is rejected with the same message, so the
            // caller gets an error instead of a silent no-op.
            if (backlogItemsToMove.Count == 0)
            {
                throw new AldaVioException(Resources.DoneWorkItemsCannotBeMoved);
            }
            // Any exception from assigning or saving is replaced by an ArgumentException with a
            // fixed message, so callers never see the underlying error type.
            try
            {
                // Assignment happens before saving so that each saved item already carries its new
                // backlog.
                newBacklog.Assign(backlogItemsToMove);
                backlogItemsToMove.ForEach(backlogItem => _backlogItemRepository.Save(backlogItem));
            }
            catch
            {
                throw new ArgumentException("Unable to save the workitem in this iteration");
            }
        }

        public void TransferBacklogItems(BacklogItems backlogItems, IEnumerable<int> idsToTransfer, Area newArea)
        {
            BacklogItems backlogItemsToMove = backlogItems.GetBacklogItemsToMove(idsToTransfer);

            // Area moves follow the Backlog overload's order of assigning and then saving, but
            // exceptions from Assign or Save propagate unchanged.
            if (backlogItemsToMove == null || backlogItemsToMove.Count < 1)
                throw new AldaVioException(Resources.DoneWorkItemsCannotBeMoved);

            newArea.Assign(backlogItemsToMove);
            backlogItemsToMove.ForEach(backlogItem => _backlogItemRepository.Save(backlogItem));
        }

        public void TransferBacklogItems(BacklogItems backlogItems, IEnumerable<int> idsToTransfer, TeamField newTeamField)
        {
            BacklogItems backlogItemsToMove = backlogItems.GetBacklogItemsToMove(idsToTransfer);

            // Team field moves follow the Area overload exactly.
            if (backlogItemsToMove == null || backlogItemsToMove.Count < 1)
                throw new AldaVioException(Resources.DoneWorkItemsCannotBeMoved);

            newTeamField.Assign(backlogItemsToMove);
            backlogItemsToMove.ForEach(backlogItem => _backlogItemRepository.Save(backlogItem));
        }

        /// <summary>
        /// Items are never removed here; they are moved to the configured cloaked state, and when
        /// that state is null or empty the call does nothing.
        /// </summary>
        public void DeleteBacklogItems(BacklogItems backlogItems, List<int> idsToDelete)
        {
            if (!string.IsNullOrEmpty(_configurationEngine.CloakedState))
            {
                var clockedBacklogItems = GetBacklogItemsWithDescendents(backlogItems, idsToDelete);
                
                foreach (var backlogItem in clockedBacklogItems)
                {
                    // Items that the configuration engine refuses are skipped rather than failing
                    // the whole call.
                    if(_configurationEngine.CanBeDeleted(backlogItem))
                        UpdateState(backlogItem, _configurationEngine.CloakedState, string.Empty);
                }
            }
        }

        public List<IBacklogItem> GetBacklogItemsWithDescendents(BacklogItems backlogItems, List<int> ids)
        {
           // An item is kept when its own Id or its ParentId is in ids; for ids [5] with items 5,
           // 7 (parent 5) and 9 (parent 7), the result holds 5 and 7 but not 9.
           var backlogItemsToDelete = new BacklogItems( backlogItems.Where((b) => ids.Contains(b.Id) || ids.Contains(b.ParentId)).ToList());

           return backlogItemsToDelete;
        }
        
        public void UpdateState(IBacklogItem backlogItemToUpdate, string state, string columnType)
        {
            IEnumerable<IWorkItemAction> actions = _stateUpdateService.BuildActions(state, columnType);
            _backlogItemRepository.Save(backlogItemToUpdate, actions);
        }

        public void UpdateFastTrackState(IBacklogItem backlogItemToUpdate, string state, FastTrackColumn column)
        {
            // The item's current expedite flag is passed so the built actions can take it into
            // account.
            IEnumerable<IWorkItemAction> actions = _stateUpdateService.BuildFastTrackActions(state, column, backlogItemToUpdate.IsExpedite);
            _backlogItemRepository.Save(backlogItemToUpdate, actions);
        }

        /// <summary>
        /// Loads every item under the backlog from the repository so that the selected item's
        /// children can be found and toggled with it.
        /// </summary>
        public void ToggleExpedidate(IBacklogItem backlogItemToUpdate)
        {
            var backlogItems = _backlogItemRepository.GetBacklogItemsUnderBacklog();
            List<IBacklogItem> backlogItemsWithOffspring = GetBacklogItemsWithDescendents(backlogItems, new List<int> { backlogItemToUpdate.Id });
            foreach (var item in backlogItemsWithOffspring)
            {
                // Every item gets the negation of the selected item's flag rather than of its own,
                // so parent and children end up agreeing, while each keeps its own fast-track
                // state.
                IEnumerable<IWorkItemAction> actions = _stateUpdateService.BuildFastTrackExpediteActions(item.FastTrackState, !backlogItemToUpdate.IsExpedite);
                _backlogItemRepository.Save(item, actions);
            }
        }

        /// <summary>
        /// Unlike the overload above, no column type is passed to BuildActions.
        /// </summary>
        public void UpdateState(IBacklogItem backlogItemToUpdate, string state)
        {
            IEnumerable<IWorkItemAction> actions = _stateUpdateService.BuildActions(state);
            _backlogItemRepository.Save(backlogItemToUpdate, actions);
        }
    }
}
