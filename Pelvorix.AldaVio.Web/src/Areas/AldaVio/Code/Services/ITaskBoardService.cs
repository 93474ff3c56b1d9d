/*
 * Changes a task board item's state: the item is loaded by id and, if found, passed with the
 * target state and column type to the backlog item service.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public interface ITaskBoardService
    {
        IBacklogItem UpdateState(int backlogItemId, string state, string columnType);
    }

    public class TaskBoardService : ITaskBoardService
    {
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IBacklogItemService backlogItemService;
        private readonly IApplicationContext applicationContext;

        public TaskBoardService(
            IBacklogItemService backlogItemService,
            IApplicationContext applicationContext,
            IBacklogItemRepository backlogItemRepository)
        {
            this.backlogItemService = backlogItemService;
            this.applicationContext = applicationContext;
            this.backlogItemRepository = backlogItemRepository;
        }

        /// <summary>
        /// Returns the same item that was passed to the service, or null with no update when the id
        /// matches no item.
        /// </summary>
        public IBacklogItem UpdateState(int backlogItemId, string state, string columnType)
        {
            var backlogItem = backlogItemRepository.GetBacklogItem(backlogItemId);

            if (backlogItem != null)
                backlogItemService.UpdateState(backlogItem, state, columnType);

            return backlogItem;
        }
    }
}
