/*
 * HTTP API for features of a team's project. Nearly every action first loads the project
 * configuration by name and passes it to the query, ranking, work-item or statistics services. It
 * lists and ranks features, returns one work item or a feature's sorted children, changes a
 * feature's state or dates, and reads or clears cached child statistics. The statistics actions
 * turn any failure into a result marked IsStale instead of an error. Children and
 * ResetStatisticsCache invalidate cached statistics, so a later Statistics or Stats call computes
 * fresh values.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    using System;
    using System.Linq;
    using System.Web.Mvc;
    using Core.Configuration;
    using Core.ProductManagement;
    using Core.ProductManagement.Statistics;
    using Core.Tfs;
    using Domain;
    using Microsoft.TeamFoundation.Server.WebAccess;
    using Microsoft.TeamFoundation.Server.WebAccess.Routing;

    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Collection | NavigationContextLevels.Project)]
    public class FeatureController : ApiControllerBase
    {
        private readonly FeatureStatisticsSource _featureStatisticsSource;
        private readonly IProjectConfigurationService _projectConfigurations;
        private readonly ProductManagementQueryService _queryService;
        private readonly ProductManagementRankingService _rankingService;
        private readonly Settings _settings;
        private readonly Core.Tfs.IWorkItemDao _workItemDao;

        public FeatureController(ProductManagementQueryService queryService , 
            IProjectConfigurationService projectConfigurations , 
            ProductManagementRankingService rankingService ,
            Settings settings , 
            Core.Tfs.IWorkItemDao workItemDao,
            FeatureStatisticsSource featureStatisticsSource)
        {
            _queryService = queryService;
            _projectConfigurations = projectConfigurations;
            _rankingService = rankingService;
            _settings = settings;
            _workItemDao = workItemDao;
            _featureStatisticsSource = featureStatisticsSource;
        }

        /// <summary>
        /// Features for the current team, optionally limited to one initiative, sorted by
        /// BacklogPriority from low to high.
        /// </summary>
        public ActionResult Index(string project, int? initiativeId)
        {
            var configuration = _projectConfigurations.GetProjectConfiguration(project);
            var features = _queryService.GetFeatures(configuration, this.CurrentTeamId, initiativeId)
                .OrderBy(x => x.BacklogPriority);

            return this.Json(new {features}, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Moves featureId between two neighbours. RankAction takes afterId before beforeId, the
        /// reverse of this method's parameter order. With an initiative the placement uses the
        /// overload that takes the initiative id; without one it uses the overload that takes only
        /// the configuration.
        /// </summary>
        public ActionResult Rank(string project, int? initiativeId, int featureId, int beforeId, int afterId)
        {
            var configuration = _projectConfigurations.GetProjectConfiguration(project);
            if (initiativeId != null)
                _rankingService.PlaceFeature(new Core.Ranking.RankAction(featureId, afterId, beforeId), initiativeId.Value, configuration);
            else
                this._rankingService.PlaceFeature(new Core.Ranking.RankAction(featureId, afterId, beforeId), configuration);
            return this.Json(new {}, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetWorkItem(string project, int workItemId)
        {
            var configuration = _projectConfigurations.GetProjectConfiguration(project);
            var workItem = _queryService.GetWorkItem(project, workItemId, configuration);
            return Json(new {feature = workItem});
        }

        /// <summary>
        /// Stores the chosen sort field and order in the user settings before it sorts.
        /// </summary>
        public ActionResult Children(string project , int featureId , string sortBy, string order)
        {
            _settings.SetStoreOptions(new Core.Common.SortingOptions(){SortField = sortBy, SortOrder = order});
            var predicate = FeatureWorkSorting.GetSorting(sortBy);
            var configuration = _projectConfigurations.GetProjectConfiguration(project);
            var children = _queryService.GetFeatureChildren(featureId, configuration);
                        
            // Only the exact string "down" sorts descending; any other value, null included, sorts
            // ascending.
            var sortedList = order != "down" ? children.OrderBy(predicate).ToList() : children.OrderByDescending(predicate).ToList();

            // Clears this feature's cached statistics after its children have been read.
            _featureStatisticsSource.Invalidate(featureId);
            return Json(new {children = sortedList }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Invalidates the statistics of every feature that GetAllFeatures returns, not only the
        /// current team's.
        /// </summary>
        public ActionResult ResetStatisticsCache(string project)
        {
            var configuration = _projectConfigurations.GetProjectConfiguration(project);
            var features = _queryService.GetAllFeatures(configuration);
            _featureStatisticsSource.Invalidate(features.Select(x => x.Id));
            return this.Json(new {});
        }

        public ActionResult Statistics(string project, int featureId, bool forceRefresh=false)
        {
            try
            {
                var configuration = _projectConfigurations.GetProjectConfiguration(project);
                // Asks for a single id and takes element 0. If the lookup fails or returns no
                // element, the catch below answers with IsStale instead.
                var statistics = _featureStatisticsSource.Get(configuration,new int[] {featureId}, true, forceRefresh);
                var featureStatistics = statistics[0];

                return this.Json(new { stats = featureStatistics}, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return this.Json(new { stats = new { IsStale = true } }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Stats(string project ,  string featureIds , int? all)
        {
            try
            {
                var configuration = _projectConfigurations.GetProjectConfiguration(project);
                // featureIds is turned into an int array. all is lifted to nullable, so both null
                // and 1 give true; only 0 gives false.
                var stats = _featureStatisticsSource.Get(configuration, featureIds.AsIntArray(), all != 0);
                return this.Json( new {stats = stats}, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return this.Json(new { stats = new { IsStale = true } }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The state is written first and the work item is then read back, so the returned feature
        /// shows the stored values.
        /// </summary>
        public ActionResult ChangeState(string project , int featureId , string value)
        {
            this._workItemDao.ApplyChanges(new ChangeWorkItemCommand(featureId).Set("System.State", value));
            var configuration = _projectConfigurations.GetProjectConfiguration(project);
            var workItem = _workItemDao.Get(featureId);
            var feature = workItem.ToFeature(configuration);
            return this.Json(new {feature});
        }

        /// <summary>
        /// Start and end date are written by separate commands, so one can be stored while the
        /// other fails. A failure is reported only when a value was supplied for that date. If both
        /// are null, failures are ignored and an empty JSON object is returned.
        /// </summary>
        public ActionResult ChangeDates(string project , int featureId ,
            DateTime? startDate , DateTime? endDate)
        {
            var configuration = _projectConfigurations.GetProjectConfiguration(project);
            var startDateChangeFailedMessage = string.Empty;
            var endDateChangeFailedMessage = string.Empty;

            try
            {
                var changeStartDate = new ChangeWorkItemCommand(featureId).Set(configuration.FeatureStartDateField, startDate);
                _workItemDao.ApplyChanges(changeStartDate);   
            }
            catch (Microsoft.TeamFoundation.WorkItemTracking.Client.FieldDefinitionNotExistException)
            {
                if (startDate != null)
                    startDateChangeFailedMessage = System.String.Format(Domain.Properties.Resources.StartDateFieldNotExist, configuration.FeatureStartDateField);
            }
            catch (Exception)
            {
                if (startDate != null)
                    startDateChangeFailedMessage = Domain.Properties.Resources.FailedToSetStartDate;
            }

            try
            {
                var changeEndDate = new ChangeWorkItemCommand(featureId).Set(configuration.FeatureEndDateField, endDate);
                _workItemDao.ApplyChanges(changeEndDate);   
            }
            catch (Microsoft.TeamFoundation.WorkItemTracking.Client.FieldDefinitionNotExistException)
            {
                if (endDate != null)
                    endDateChangeFailedMessage = Domain.Properties.Resources.EndDateFieldNotExist;
            }
            catch (Exception )
            {
                if (endDate != null)
                    endDateChangeFailedMessage = Domain.Properties.Resources.FailedToSetEndDate;
            }

            // Any failure message turns the whole reply into a 400 whose status description
            // carries the combined text.
            return !string.IsNullOrWhiteSpace(startDateChangeFailedMessage) || !string.IsNullOrWhiteSpace(endDateChangeFailedMessage) ? this.ErrorResponse(this.CreateErrorMessage(startDateChangeFailedMessage,endDateChangeFailedMessage)) : this.Json(new {});
        }

        /// <summary>
        /// Joins the two messages with a space. For "A" and "B" the result is "A B"; with only "B"
        /// it is "B"; with only "A" it is "A " with a trailing space.
        /// </summary>
        private string CreateErrorMessage(string startDateChangeFailedMessage, string endDateChangeFailedMessage)
        {
            var errorMessage = string.Empty;
            if(!string.IsNullOrWhiteSpace(startDateChangeFailedMessage))
                errorMessage = startDateChangeFailedMessage + " ";
            errorMessage += endDateChangeFailedMessage;

            return errorMessage;
        }
    }
}
