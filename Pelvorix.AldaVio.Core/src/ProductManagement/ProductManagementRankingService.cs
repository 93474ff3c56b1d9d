/*
 * Rewrites rank values for features or initiatives. Each method queries the sibling set that a
 * moved item is ranked within and passes those work items, with the RankAction and configuration,
 * to a WorkItemRankingService. The work item DAO then applies the returned changes. Every query
 * here is built with a null team restriction, unlike the matching reads in
 * ProductManagementQueryService.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Ranking;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.ProductManagement
{
    public class ProductManagementRankingService
    {
        private readonly IWorkItemQueryService _queryService;
        private readonly IWorkItemDao _workItemDao;
        /// <summary>
        /// Created per instance rather than injected, so it cannot be replaced through the
        /// constructor.
        /// </summary>
        private readonly WorkItemRankingService _ranking = new WorkItemRankingService();

        public ProductManagementRankingService(IWorkItemQueryService queryService, IWorkItemDao workItemDao)
        {
            this._queryService = queryService;
            this._workItemDao = workItemDao;
        }

        public void PlaceFeature(RankAction rankAction, int parentInitiativeId, ProjectConfiguration projectConfig)
        {
            // The cast gives the null literal a type, so the compiler can choose among the
            // BuildFeatureQuery overloads.
            var query = QueryBuilder.BuildFeatureQuery(parentInitiativeId, projectConfig, (TeamRestriction)null);
            var workItems = _queryService.GetWorkItems(query);
            // Rank works only on the items returned by the query, so the moved item must belong to
            // this initiative's children.
            var changes = _ranking.Rank(rankAction, projectConfig, workItems);
            _workItemDao.ApplyChanges(changes);
        }
        /// <summary>
        /// Update feature ranking without a parent initiative.
        /// </summary>
        /// <param name="rankAction">The rank action.</param>
        /// <param name="projectConfig">The project configuration.</param>
        public void PlaceFeature(RankAction rankAction, ProjectConfiguration projectConfig)
        {
            IEnumerable<IWorkItem> workItems;
            // Mirrors GetFeatures. With no initiative type configured, every feature is a sibling;
            // otherwise only the features without a parent initiative are.
            if (string.IsNullOrEmpty(projectConfig.InitiativeWorkItemType))
            {
                var query = GeneralQueryBuilder.BuildAllWorkItemQuery(projectConfig,null,new [] { projectConfig.FeatureWorkItemType });
                workItems = _queryService.GetWorkItems(query);
            }
            else
            {
                var query = QueryBuilder.BuildOrphanedFeatureQuery(projectConfig, null);
                workItems = _queryService.GetWorkItems(query);
            }
            
            var changes = _ranking.Rank(rankAction, projectConfig, workItems);
            _workItemDao.ApplyChanges(changes);
        }

        public void PlaceInitiative(RankAction rankAction,ProjectConfiguration projectConfig)
        {
            // Initiatives are ranked against every initiative the query returns, with no parent or
            // team narrowing.
            var query = QueryBuilder.BuildInitiativeQuery(projectConfig, null);
            var workItems = _queryService.GetWorkItems(query);
            var changes = _ranking.Rank(rankAction, projectConfig, workItems);
            _workItemDao.ApplyChanges(changes);
        }
    }
}
