/*
 * Returns the current backlog items by querying the repository on each call. Clearing the cache
 * sets the project's CurrentBacklogItems on the application context to null.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Domain.Services
{
    public class BacklogItemCacheService : IBacklogItemCacheService
    {
        private readonly IApplicationContext applicationContext;
        private readonly IBacklogItemRepository backlogItemRepository;

        public BacklogItemCacheService(IApplicationContext applicationContext, IBacklogItemRepository backlogItemRepository)
        {
            this.applicationContext = applicationContext;
            this.backlogItemRepository = backlogItemRepository;
        }

        public BacklogItems GetCurrentBacklogItems()
        {
            return backlogItemRepository.GetBacklogItemsUnderBacklog();
        }

        public void ClearCache()
        {
            applicationContext.Project.CurrentBacklogItems = null;
        }
    }
}
