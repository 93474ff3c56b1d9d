/*
 * Caches backlogs for the current project on the shared application context, so repeated lookups
 * there reuse loaded objects. The root backlog is loaded lazily through the repository and stored
 * on the project. Other backlogs are fetched through the backlog service on first request and kept
 * in the project's CurrentBacklogs dictionary. ClearCache empties both, and the next access
 * reloads.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session
{
    public class BacklogCacheService : IBacklogCacheService
    {
        private readonly IBacklogService backlogService;
        private readonly IBacklogRepository backlogRepository;
        private readonly IApplicationContext applicationContext;

        public Backlog RootBacklog
        {
            // Loads the root backlog for the current project only while the stored value is null,
            // then stores it so later reads skip the repository.
            get { return applicationContext.Project.RootBacklog ?? (applicationContext.Project.RootBacklog = backlogRepository.GetRootBacklog(applicationContext.Project.CurrentProject)); }
        }

        public BacklogCacheService(IBacklogService backlogService, IApplicationContext applicationContext, IBacklogRepository backlogRepository)
        {
            this.backlogService = backlogService;
            this.backlogRepository = backlogRepository;
            this.applicationContext = applicationContext;
        }

        public Backlog GetBacklog(int backlogId)
        {
            var rootBacklog = RootBacklog;
            // The root backlog is held apart from the dictionary, so its id is checked before the
            // dictionary lookup.
            if (rootBacklog.Id == backlogId)
            {
                return rootBacklog;
            }

            var backlogs = applicationContext.Project.CurrentBacklogs;
            return backlogs.ContainsKey(backlogId) ? backlogs[backlogId] : AddBacklog(backlogs, backlogService.GetBacklog(backlogId));
        }

        public void ClearCache()
        {
            applicationContext.Project.CurrentBacklogs.Clear();
            applicationContext.Project.RootBacklog = null;
        }

        private static Backlog AddBacklog(Dictionary<int, Backlog> backlogs, Backlog backlog)
        {
            // Keys the entry by the fetched backlog's own Id; Dictionary.Add throws if that key is
            // already present.
            backlogs.Add(backlog.Id, backlog);
            return backlog;
        }
    }
}
