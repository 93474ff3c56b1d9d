/*
 * Moves a backlog item on the fast-track board and flips its expedite flag: each method loads the
 * item by id from the repository, then hands it to the backlog item service, which does the
 * update.
 */
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public class FastTrackService : IFastTrackService
    {
        private readonly IBacklogItemRepository _backlogItemRepository;
        private readonly IBacklogItemService _backlogItemService;

        public FastTrackService(IBacklogItemService backlogItemService, IBacklogItemRepository backlogItemRepository)
        {
            _backlogItemService = backlogItemService;
            _backlogItemRepository = backlogItemRepository;
        }

        /// <summary>
        /// Uses the first state entry in the column whose WorkItemType equals the item type's name;
        /// when the item is missing, no entry matches, or the selected state is null or empty,
        /// nothing changes and the item (or null) is returned.
        /// </summary>
        public IBacklogItem UpdateState(int backlogItemId, FastTrackColumn column)
        {
            var item = _backlogItemRepository.GetBacklogItem(backlogItemId);
            if (item != null)
            {
                var columnState = column.States.FirstOrDefault(s => s.WorkItemType == item.BacklogItemType.Name);
                if (columnState != null && !string.IsNullOrEmpty(columnState.SelectedState))
                    _backlogItemService.UpdateFastTrackState(item, columnState.SelectedState, column);
            }

            return item;
        }

        public void ToggleExpedite(int backlogItemId)
        {
            var item = _backlogItemRepository.GetBacklogItem(backlogItemId);
            if (item != null)
                _backlogItemService.ToggleExpedidate(item);
        }
    }
}
