/*
 * Serves burndown chart data and iteration completion figures as JSON for the current project. The
 * two chart actions ask the hour or story-point burndown service for points in one iteration and
 * area, pass them to the presenter to build a view model, and serialize that. The statistics
 * action maps the iteration statistics into a BurndownStatistics model, adding truncated
 * percentages. Dependencies arrive through the constructor and are only read afterwards, and the
 * current project is read from the application context on each request.
 */
using System;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.Licensing;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Statistics;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class BurndownApiController : ApiControllerBase
    {
        /// <summary>
        /// Assigned once in the constructor and only read by the actions.
        /// </summary>
        private readonly IApplicationContext _applicationContext;
        private readonly IHourBurndownService _hourBurndownService;
        private readonly IBurndownPresenter _burndownPresenter;
        private readonly IStoryPointBurndownService _storyPointBurndownService;
        private readonly IStatisticsService _statisticsService;

        public BurndownApiController(IApplicationContext applicationContext, IHourBurndownService hourBurndownService, IBurndownPresenter burndownPresenter, IStoryPointBurndownService storyPointBurndownService, IStatisticsService statisticsService)
        {
            _applicationContext = applicationContext;
            _hourBurndownService = hourBurndownService;
            _burndownPresenter = burndownPresenter;
            _storyPointBurndownService = storyPointBurndownService;
            _statisticsService = statisticsService;
        }

        [System.Web.Mvc.HttpGet]
        public ActionResult GetHourBurndownData(int iterationId, int areaId)
        {
            // Only InvalidOperationException becomes an error reply. Any other exception
            // propagates.
            try
            {
                // Only iterationId and areaId come from the request; the empty string and both
                // false flags are fixed for every call.
                var chartData = _hourBurndownService.GetHourBurndownPoints(_applicationContext.Project.CurrentProject, string.Empty, false, iterationId, areaId, false);
                var viewModel = _burndownPresenter.GetHourBurndownViewModel(chartData);
                // MVC's Json result refuses GET requests unless AllowGet is given, and this action
                // is GET-only.
                return Json(viewModel, JsonRequestBehavior.AllowGet);
            }
            catch (InvalidOperationException ex)
            {
                return ErrorResponse(ex.Message);
            }
        }

        [System.Web.Mvc.HttpGet]
        public ActionResult GetStoryPointBurndownData(int iterationId, int areaId)
        {
            // Same handling as the hour action: only InvalidOperationException is turned into an
            // error reply.
            try
            {
                // This service takes the project name, while the hour service above takes the
                // project object.
                var chartData = _storyPointBurndownService.GetStoryPointBurndownPoints(_applicationContext.Project.CurrentProject.Name, string.Empty, false, iterationId, areaId);
                // The points burndown uses its own presenter method, but the same presenter
                // instance as the hour chart.
                var viewModel = _burndownPresenter.GetPointsBurndownViewModel(chartData);
                return Json(viewModel, JsonRequestBehavior.AllowGet);
            }
            catch (InvalidOperationException ex)
            {
                return ErrorResponse(ex.Message);
            }
        }

        [System.Web.Mvc.HttpGet]
        public ActionResult GetBurndownStatistics(int iterationId)
        {
            var projectContext = _applicationContext.Project;
            // There is no try/catch here, so any exception from the statistics service propagates
            // to the caller.
            var iterationStatistics = _statisticsService.CalculateFor(projectContext.CurrentProject, iterationId, true);
            var model = GetIterationStatisticsViewModel(iterationStatistics);

            return Json(model);
        }

        /// <summary>
        /// Hours are measured against the original remaining total, not the current remaining work.
        /// </summary>
        private BurndownStatistics GetIterationStatisticsViewModel(IIterationStatistics iterationStatistics)
        {
            // For example, 20 story points with 5 done give 25, and 40 original remaining hours
            // with 10 done also give 25.
            var model = new BurndownStatistics
            {
                TotalStoryPoints = iterationStatistics.StoryPoints,
                StoryPointsCompleted = iterationStatistics.DoneStoryPoints,
                PercentStoryPointsCompleted =
                    CalculatePercentage(iterationStatistics.DoneStoryPoints, iterationStatistics.StoryPoints),

                TotalHours = iterationStatistics.OriginalHourRemainingTotal,
                HoursCompleted = iterationStatistics.DoneHours,
                PercentHoursCompleted =
                    CalculatePercentage(iterationStatistics.DoneHours, iterationStatistics.OriginalHourRemainingTotal),
            };

            return model;
        }

        /// <summary>
        /// Returns 0 when done or total is zero or negative, so an empty iteration never divides by
        /// zero. Otherwise the result is truncated, not rounded: 7 done of 9 gives 77.7, reported
        /// as 77. Nothing caps it at 100, so 12 done of 10 gives 120.
        /// </summary>
        private static double CalculatePercentage(double done, double total)
        {
            var result = 0d;
            // A done value of zero or below yields 0 even when total is positive, and a
            // non-positive total yields 0 even when work is done.
            if (total > 0 && done > 0)
            {
                // Multiplying before dividing keeps precision until truncation: 1 done of 3 gives
                // 33.33, reported as 33.
                result = Math.Truncate((done * 100) / total);
            }

            return result;
        }
    }

    /// <summary>
    /// Both percentage properties hold whole numbers stored as double.
    /// </summary>
    public class BurndownStatistics
    {
        /// <summary>
        /// GetIterationStatisticsViewModel copies these values unchanged from the iteration
        /// statistics, and the property names become the JSON keys.
        /// </summary>
        public double StoryPointsCompleted { get; set; }
        public double TotalStoryPoints { get; set; }
        public double PercentStoryPointsCompleted { get; set; }
        /// <summary>
        /// HoursCompleted comes from DoneHours, while TotalHours is filled from the original
        /// remaining total.
        /// </summary>
        public double HoursCompleted { get; set; }
        public double TotalHours { get; set; }
        public double PercentHoursCompleted { get; set; }
    }
}
