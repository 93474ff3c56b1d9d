/*
 * Declares a service that returns the current BacklogItems and has a separate parameterless
 * ClearCache operation.
 */
#region
using Pelvorix.AldaVio.Domain.Models;
#endregion

namespace Pelvorix.AldaVio.Domain.Services
{
    public interface IBacklogItemCacheService
    {
        BacklogItems GetCurrentBacklogItems();
        void ClearCache();
    }
}
