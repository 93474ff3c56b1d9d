/*
 * Caches backlogs in the user's project context. The root backlog is loaded once from the
 * repository and stored on the context. Other backlogs are fetched through the backlog service on
 * first request and kept in the context's CurrentBacklogs dictionary, keyed by id. ClearCache
 * empties both, so the next request reloads from the sources.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Repositories;
using Pelvorix.AldaVio.Services;
using Pelvorix.AldaVio.Web.Classes.Models.Context.Session;
using Pelvorix.AldaVio.Web.Classes.Models.Context.Session.Project;

namespace Pelvorix.AldaVio.Web.Classes.Session
{
    public class BacklogCacheService : IBacklogCacheService
    {
        readonly IBacklogService backlogService;
        readonly IBacklogRepository backlogRepository;
        readonly IUserContext userContext;

        public Backlog RootBacklog
        {
            get
            {
                // The ?? with assignment stores the loaded root on the context, so later reads
                // skip the repository. A null result is not cached and is requested again on the
                // next read.
                return userContext.Project.RootBacklog ?? (userContext.Project.RootBacklog = backlogRepository.GetRootBacklog(userContext.Project.CurrentProject));
            }
        }

        public BacklogCacheService(IBacklogService backlogService, IUserContext userContext, IBacklogRepository backlogRepository)
        {
            this.backlogService = backlogService;
            this.backlogRepository = backlogRepository;
            this.userContext = userContext;
        }

        public Backlog GetBacklog(int backlogId)
        {
            var rootBacklog = RootBacklog;
            // The root is checked before the dictionary and never added to it. A request for the
            // root id therefore never reaches the backlog service.
            if (rootBacklog.Id == backlogId) return rootBacklog;
            var backlogs = userContext.Project.CurrentBacklogs;
            return backlogs.ContainsKey(backlogId) ? backlogs[backlogId] : AddBacklog(backlogs, backlogService.GetBacklog(backlogId));
        }

        public void ClearCache()
        {
            userContext.Project.CurrentBacklogs.Clear();
            userContext.Project.RootBacklog = null;
        }

        /// <summary>
        /// The entry is keyed by the returned backlog's own Id.
        /// </summary>
        static Backlog AddBacklog(Dictionary<int, Backlog> backlogs, Backlog backlog)
        {
            backlogs.Add(backlog.Id, backlog);
            return backlog;
        }
    }
}
