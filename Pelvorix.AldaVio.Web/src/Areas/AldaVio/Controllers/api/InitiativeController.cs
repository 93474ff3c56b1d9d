/*
 * Serves the team-scoped JSON endpoints for initiatives: listing, fetching one, ranking, linking
 * features as children, changing state and reporting child statistics. Most actions first resolve
 * the project configuration from the project name and pass it, often with the current team id, to
 * the query, ranking or statistics services. Single work items are read and written through the
 * work item data access object and mapped to the Initiative model with TypeMapper.
 * GetInitiativeStatistics combines the query and statistics services by collecting every
 * initiative id for the team and summing their per-initiative statistics into one total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Core;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ProductManagement;
using Pelvorix.AldaVio.Core.ProductManagement.Statistics;
using Pelvorix.AldaVio.Core.Ranking;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Helpers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    [RequireTeam]
    public class InitiativeController : ApiControllerBase
    {
        private readonly ProductManagementQueryService _queryService;
        private readonly IProjectConfigurationService _projectConfigurations;
        private readonly ProductManagementRankingService _rankingService;
        private readonly IWorkItemDao _workItemDao;
        private readonly IInitiativeStatisticsSource _initiativeStatisticsSource;

        public InitiativeController(ProductManagementQueryService queryService, IProjectConfigurationService projectConfigurations, ProductManagementRankingService rankingService, IWorkItemDao workItemDao, IInitiativeStatisticsSource initiativeStatisticsSource)
        {
            _queryService = queryService;
            _projectConfigurations = projectConfigurations;
            _rankingService = rankingService;
            _workItemDao = workItemDao;
            _initiativeStatisticsSource = initiativeStatisticsSource;
        }

        public ActionResult Index(string project)
        {
            ProjectConfiguration config = _projectConfigurations.GetProjectConfiguration(project);
            // Initiatives are scoped by the current team id, and the list is wrapped in a
            // DataTableResult for the client table.
            var initiatives = _queryService.GetInitiatives(config, CurrentTeamId);
            return Json(new DataTableResult<IEnumerable<Initiative>>(initiatives));
        }

        public ActionResult Get(string project, int initiativeId)
        {
            ProjectConfiguration config = _projectConfigurations.GetProjectConfiguration(project);
            IWorkItem workItem = _workItemDao.Get(initiativeId);
            // The raw work item is mapped with the project configuration into an Initiative before
            // it is wrapped.
            return Json(new AjaxResult<Initiative>(TypeMapper.ToInitiative(workItem, config)));
        }

        public ActionResult Rank(string project, int initiativeId, int beforeId, int afterId)
        {
            ProjectConfiguration config = _projectConfigurations.GetProjectConfiguration(project);
            // Mind the argument order: afterId is passed before beforeId, the reverse of this
            // action's parameter order.
            _rankingService.PlaceInitiative(new RankAction(initiativeId, afterId, beforeId), config);
            return Json(new SupportedAjaxResult());
        }

        /// <summary>
        /// Each feature is linked to the initiative as its parent independently, and a failing link
        /// is recorded while the loop continues, so some links can succeed while others fail. For
        /// example, with ids 4, 5 and 6 where linking 5 throws, features 4 and 6 are linked and the
        /// failure result lists only 5.
        /// </summary>
        public ActionResult Assign(string project, int initiativeId, int[] featureIds)
        {
            // A null featureIds array does nothing and falls through to the empty result.
            if (featureIds != null)
            {
                var failures = new List<int>();
                foreach (int featureId in featureIds)
                {
                    try
                    {
                        _workItemDao.LinkParent(initiativeId, featureId);
                    }
                    catch(Exception )
                    {
                        failures.Add(featureId);
                    }
                }

                if (!failures.IsEmpty())
                {
                    return Json(new AssignFailuresAjaxResult<List<int>>(failures));
                }
            }
            // Reached when every link succeeded or no ids were given, and the response then has no
            // body.
            return new EmptyResult();
        }

        public ActionResult Stats(string project, string initiativeIds)
        {
            ProjectConfiguration config = _projectConfigurations.GetProjectConfiguration(project);
            // The ids arrive as one string that AsIntArray converts, and false is passed where
            // GetInitiativeStatistics passes true.
            IEnumerable<ChildrenStatistics> stats = _initiativeStatisticsSource.Get(config, initiativeIds.AsIntArray(), false, CurrentTeamId);
            return Json(new SupportedAjaxResult<IEnumerable<ChildrenStatistics>>(stats));
        }

        public ActionResult GetInitiativeStatistics(string project)
        {
            ProjectConfiguration config = _projectConfigurations.GetProjectConfiguration(project);
            // These are the ids of every initiative returned for the current team, and they are
            // fed to the statistics source below.
            int[] allInitiativeIds = _queryService.GetInitiatives(config, CurrentTeamId).Select(initiative => initiative.Id).ToArray();

            ChildrenStatistics[] summaryStatistics = _initiativeStatisticsSource.Get(config, allInitiativeIds, true, CurrentTeamId).ToArray();
            // Each field is the plain sum of that field over all per-initiative rows, so with no
            // initiatives every total is zero.
            var summaryModel = new ChildrenStatistics
            {
                TotalValue = summaryStatistics.Sum(x => x.TotalValue),
                TotalEffort = summaryStatistics.Sum(x => x.TotalEffort),
                NumberUnestimated = summaryStatistics.Sum(x => x.NumberUnestimated),
                NumberOfOpenBugs = summaryStatistics.Sum(x => x.NumberOfOpenBugs),
                NumberWithEffort = summaryStatistics.Sum(x => x.NumberWithEffort),
                NumberWithValue = summaryStatistics.Sum(x => x.NumberWithValue),
                NumberOfChildren = summaryStatistics.Sum(x => x.NumberOfChildren),
                TotalValueCompleted = summaryStatistics.Sum(x => x.TotalValueCompleted),
                TotalEffortCompleted = summaryStatistics.Sum(x => x.TotalEffortCompleted),
                NumberWithEffortCompleted = summaryStatistics.Sum(x => x.NumberWithEffortCompleted),
                NumberWithValueCompleted = summaryStatistics.Sum(x => x.NumberWithValueCompleted),

                TotalOptionalEffort = summaryStatistics.Sum(x => x.TotalOptionalEffort),
                TotalOptionalCompletedEffort = summaryStatistics.Sum(x => x.TotalOptionalCompletedEffort),
                TotalImportantEffort = summaryStatistics.Sum(x => x.TotalImportantEffort),
                TotalImportantCompletedEffort = summaryStatistics.Sum(x => x.TotalImportantCompletedEffort),
                TotalMandatoryEffort = summaryStatistics.Sum(x => x.TotalMandatoryEffort),
                TotalMandatoryCompletedEffort = summaryStatistics.Sum(x => x.TotalMandatoryCompletedEffort)
            };

            return Json(new SupportedAjaxResult<ChildrenStatistics>(summaryModel));
        }

        public ActionResult ChangeState(string project, int initiativeId, string value)
        {
            // The change is applied first and the item is then read back by id, so the response
            // shows the state as stored after the write rather than echoing the requested value.
            _workItemDao.ApplyChanges(
                new ChangeWorkItemCommand(initiativeId)
                    .Set("System.State", value));

            ProjectConfiguration config = _projectConfigurations.GetProjectConfiguration(project);
            IWorkItem workItem = _workItemDao.Get(initiativeId);
            // This response passes JsonRequestBehavior.AllowGet, which none of the other actions
            // here do.
            ActionResult result = Json(TypeMapper.ToInitiative(workItem, config).ToAjaxResult(), JsonRequestBehavior.AllowGet);
            return result;
        }
    }
}
