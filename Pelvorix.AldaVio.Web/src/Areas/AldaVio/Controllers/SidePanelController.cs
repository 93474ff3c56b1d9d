/*
 * Handles the side panel's script calls on the product backlog board: choosing a backlog, area or
 * team field, switching tabs, expanding tree nodes and iteration statistics, and changing an
 * iteration's start or end date. The Select actions write the choice into
 * ApplicationContext.Project, where ProductBacklogController's burndown actions later read
 * IterationId and AreaId, and each of them sets ApplicationContext.View.CurrentStack to 1. Toggle
 * actions flip expansion state kept in ApplicationContext.View. Date changes go through the
 * backlog repository, which hands back the other end of the range through an out parameter.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    using Microsoft.TeamFoundation.Server.WebAccess;
    using Microsoft.TeamFoundation.Server.WebAccess.Routing;
    using Pelvorix.AldaVio.Domain.Models.Context;
    using Pelvorix.AldaVio.Domain.Repositories;
    using Pelvorix.AldaVio.Domain.Services;
    using Pelvorix.AldaVio.Domain.Services.Statistics;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;
    using System;
    using System.Globalization;
    using System.Web.Mvc;
    
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class SidePanelController : AldaVioAgileController
    {
        readonly IBacklogService _backlogService;
        readonly IAreaRepository _areaRepository;
        readonly IBacklogRepository _backlogRepository;
        readonly IPlanningBoardContextHelper _planningBoardContextHelper;
        readonly IStatisticsService _statisticsService;
        readonly IIterationStatisticsPresenter _iterationStatisticsPresenter;

        protected override BoardType BoardType => BoardType.ProductBacklog;

		public SidePanelController(
            IApplicationContextInitializer applicationContextInitializer,
			IBacklogService backlogService,
            IAreaRepository areaRepository,
            IBacklogRepository backlogRepository,
            IPlanningBoardContextHelper planningBoardContextHelper,
            IStatisticsService statisticsService,
            IIterationStatisticsPresenter iterationStatisticsPresenter)
            : base(applicationContextInitializer)
		{
			_backlogService = backlogService;
            _areaRepository = areaRepository;
            _backlogRepository = backlogRepository;
            _planningBoardContextHelper = planningBoardContextHelper;
            _statisticsService = statisticsService;
            _iterationStatisticsPresenter = iterationStatisticsPresenter;
        }

        [HttpPost]
		public ActionResult SelectBacklog(int backlogId)
		{
            // The backlog id is stored as IterationId and the loaded backlog as CurrentBacklog, so
            // both refer to the same backlog after this call.
            ApplicationContext.Project.IterationId = backlogId;
            ApplicationContext.Project.CurrentBacklog = _backlogService.GetBacklog(backlogId);
            ApplicationContext.View.CurrentStack = 1;
            return new EmptyResult();
		}

        [HttpPost]
        public ActionResult SelectArea(int areaId)
        {
            ApplicationContext.Project.AreaId = areaId;
            // The lookup is scoped to the current project's id, and AreaId is updated before it
            // runs.
            ApplicationContext.Project.CurrentArea = _areaRepository.FindById(ApplicationContext.Project.CurrentProject.Id, areaId);
            ApplicationContext.View.CurrentStack = 1;
            return new EmptyResult();
        }

        public ActionResult SelectTeamField(string teamFieldValue)
        {
            // The value is stored exactly as given, with no lookup as is done for backlog and area
            // ids.
            ApplicationContext.Project.TeamField = teamFieldValue;
            ApplicationContext.View.CurrentStack = 1;
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectSidePanelTab(string tab)
        {
            _planningBoardContextHelper.SelectTab(tab);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ToggleStatistics(int backlogId)
        {
            var expanded = ApplicationContext.View.PlanningBoardIterationView.ToggleDetails(backlogId);
            // ToggleDetails returns the new state: when the details have just opened, fresh
            // statistics are rendered; when they have just closed, the reply is empty. The cast
            // lets the conditional operator combine PartialViewResult and EmptyResult.
            return expanded ? CalculateStatistics(backlogId) : (ActionResult)new EmptyResult();
        }

        [HttpPost]
        public ActionResult ToggleBacklogChildren(int backlogId)
        {
            ApplicationContext.View.PlanningBoardIterationView.ToggleChildren(backlogId);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ToggleAreaChildren(int areaId)
        {
            ApplicationContext.View.PlanningBoardAreaView.ToggleChildren(areaId);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult CalculateStatistics(int backlogId)
        {
            var backlog = _backlogService.GetBacklog(backlogId);
            // Statistics are computed for the backlog id passed in, not the stored IterationId;
            // the backlog is fetched separately because the presenter needs it alongside the
            // figures.
            var statistics = _statisticsService.CalculateFor(ApplicationContext.Project.CurrentProject, backlogId, true);
            var viewModel = _iterationStatisticsPresenter.GetIterationStatisticsViewModel(statistics, backlog);

            return PartialView("Statistics", viewModel);
        }

        [HttpPost]
        public ActionResult UpdateStartDate(int backlogId, string date)
        {
            // The date must be exactly eight digits in yyyyMMdd form, read with the invariant
            // culture; any other input throws FormatException before the repository is called.
            var startDate = DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture);
            // The repository returns the resulting end date through the out parameter, and both
            // dates go back as d MMM yyyy in the current culture's month names.
            _backlogRepository.UpdateStartDate(ApplicationContext.Project.CurrentProject, backlogId, startDate, out DateTime endDate);
            return Json(new { startDate = startDate.ToString("d MMM yyyy"), endDate = endDate.ToString("d MMM yyyy") });
        }

        [HttpPost]
        public ActionResult UpdateEndDate(int backlogId, string date)
        {
            try
            {
                // Parsing happens inside the try, so a null date's ArgumentNullException, which is
                // an ArgumentException, also reaches the catch and is rethrown.
                var endDate = DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture);
                _backlogRepository.UpdateEndDate(ApplicationContext.Project.CurrentProject, backlogId, endDate, out DateTime startDate);
                return Json(new { startDate = startDate.ToString("d MMM yyyy"), endDate = endDate.ToString("d MMM yyyy") });
            }
            catch(ArgumentException e)
            {
                // Only an ArgumentException whose message begins with TF297003 is replaced, by one
                // under the UT297003 prefix stating that the end date cannot precede the start
                // date; every other one is rethrown.
                if(e.Message.StartsWith("TF297003"))
                {
                    throw new ArgumentException("UT297003: You cannot specify an end date smaller than the start date.");
                }

                throw e;
            }
        }
    }
}
