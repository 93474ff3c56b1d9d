/*
 * Declares reading the current backlog items and clearing the cache.
 */
using Pelvorix.AldaVio.Models;

namespace Pelvorix.AldaVio.Services
{
    public interface IBacklogItemCacheService
    {
        BacklogItems GetCurrentBacklogItems();

        void ClearCache();
    }
}
