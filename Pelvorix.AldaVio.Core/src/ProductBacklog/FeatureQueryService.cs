using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ProductManagement;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.ProductBacklog
{
    /// <summary>
    /// Lists the features that backlog items can still be linked to: those of the configured
    /// feature type that are not done, in rank order.
    /// </summary>
    public class FeatureQueryService
    {
        private readonly IWorkItemQueryService _queryService;
        private readonly IProjectDao _projectDao;

        public FeatureQueryService(IWorkItemQueryService queryService, IProjectDao projectDao)
        {
            _queryService = queryService;
            _projectDao = projectDao;
        }

        public IEnumerable<WorkItem> GetAllFeaturesNotDone(ProjectConfiguration projectConfig)
        {
            var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfig, null, new[] { projectConfig.FeatureWorkItemType });
            return GetNotDone(query, projectConfig);
        }

        /// <summary>
        /// Only features assigned to exactly this area, not to areas below it.
        /// </summary>
        public IEnumerable<WorkItem> GetAllFeaturesByAreaNotDone(ProjectConfiguration projectConfig, int areaId, Guid projectGuid)
        {
            var area = _projectDao.GetArea(projectGuid, areaId);
            var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfig, null, new[] { projectConfig.FeatureWorkItemType })
                .IncludeAreaPath(area.Path);
            return GetNotDone(query, projectConfig);
        }

        private IEnumerable<WorkItem> GetNotDone(WorkItemQuery query, ProjectConfiguration projectConfig)
        {
            return _queryService.GetWorkItems(query)
                .Where(x => !projectConfig.IsDone(x.Type, x.State))
                .TrySelect(x => TypeMapper.ToWorkItem(x, projectConfig))
                .ToList();
        }
    }
}
