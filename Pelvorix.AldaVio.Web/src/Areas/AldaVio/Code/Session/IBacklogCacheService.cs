/*
 * Declares access to a root backlog, lookup of a backlog by integer id, and a ClearCache
 * operation.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session
{
    public interface IBacklogCacheService
    {
        Backlog RootBacklog { get; }

        Backlog GetBacklog(int backlogId);

        void ClearCache();
    }
}
