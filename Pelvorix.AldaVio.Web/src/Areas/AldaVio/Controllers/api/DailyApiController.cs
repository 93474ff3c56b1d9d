/*
 * Exposes the daily board's JSON endpoints, and every one forwards to DailyFacade. Most queries
 * pass the project and the current team id, with iteration and area taken from the request.
 * GetFilters is different: it reads iteration and area from the application context's project,
 * where SaveIteration and SaveArea store them, so filters follow the last saved selection. Write
 * endpoints change the state or assignee of a single work item. Only the history lookup and the
 * state change turn a specific exception type into an error response; the other endpoints do not
 * catch exceptions.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Daily;
using Pelvorix.AldaVio.Core.Daily.Configuration;
using Pelvorix.AldaVio.Domain.Models.Context;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.Licensing;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Tfs.Adapter;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class DailyApiController : ApiControllerBase
    {
        private readonly DailyFacade _dailyFacade;
        private readonly IApplicationContext _applicationContext;
        public DailyApiController(DailyFacade dailyFacade, IApplicationContext applicationContext)
        {
            // BoardType is inherited from ApiControllerBase and is set here to the daily board.
            BoardType = BoardType.DailyBoard;

            _dailyFacade = dailyFacade;
            _applicationContext = applicationContext;
        }

        public ActionResult GetBacklogItems(string project, int? iterationId, int? areaId)
        {
            var backlogItems = _dailyFacade.GetWorkItems(project, iterationId, areaId, CurrentTeamId);
            return Json(new { backlog = backlogItems });
        }

        public ActionResult GetSelectedBacklogItems(string project, int requirementId, int? iterationId, int? areaId)
        {
            var backlogItems = _dailyFacade.GetSelectedWorkItems(project, requirementId, iterationId, areaId, CurrentTeamId);
            return Json(new { backlog = backlogItems });
        }

        public ActionResult GetSprintSummary(string project, int iterationId)
        {
            var sprintSummary = _dailyFacade.GetSprintSummary(project, iterationId);
            return Json(sprintSummary);
        }

        public ActionResult GetImpediments(string project, int? iterationId, int? areaId)
        {
            var impediments = _dailyFacade.GetImpediments(project, iterationId, areaId, CurrentTeamId);
            return Json(new { impediments });
        }

        public ActionResult GetBlockedTasks(string project, int? iterationId, int? areaId)
        {
            var blockedTasks = _dailyFacade.GetBlockedTasks(project, iterationId, areaId, CurrentTeamId);
            return Json(new { blockedTasks });
        }

        public ActionResult GetFilters(string project)
        {
            // These are the values last written by SaveIteration and SaveArea, not request
            // parameters.
            var iterationId = _applicationContext.Project.IterationId;
            var areaId = _applicationContext.Project.AreaId;
            var filters = _dailyFacade.GetFilters(project, CurrentTeamId, iterationId, areaId);
            return Json(filters);
        }

        public ActionResult GetWorkItemColors()
        {
            var projectGuid = _applicationContext.Project.CurrentProject.Guid;
            var workItemColors = _dailyFacade.GetWorkItemColors(projectGuid);
            return Json(new { workItemColors });
        }

        public ActionResult GetConfiguration(string project)
        {
            var configuration = _dailyFacade.GetConfiguration(project);
            return Json(configuration);
        }

        [System.Web.Mvc.HttpPost]
        public void SaveConfiguration(string dailyConfiguration)
        {
            // The configuration arrives as a JSON string, not as a bound model, and is
            // deserialized before it is saved. The endpoint returns no body.
            var configuration = JsonHelper.Deserialize<DailyConfiguration>(dailyConfiguration);
            _dailyFacade.SaveConfiguration(configuration);
        }

        public void SaveIteration(int iterationId)
        {
            // The value is stored on the shared project context, so later GetFilters calls pick it
            // up.
            _applicationContext.Project.IterationId = iterationId;
        }

        public void SaveArea(int areaId)
        {
            _applicationContext.Project.AreaId = areaId;
        }

        public ActionResult GetTeam()
        {
            var team = _dailyFacade.GetTeam(CurrentTeamId);
            return Json(team);
        }

        public ActionResult GetTemplateStatuses(string project)
        {
            var templateStatuses = _dailyFacade.GetTemplateStatuses(project);
            return Json(new { templateStatuses });
        }

        [System.Web.Mvc.HttpGet]
        public ActionResult GetHistoricInformation(string project, string workItemIds)
        {
            try
            {
                // Entries that are empty or whitespace are dropped, so "12, 34," gives [12, 34].
                // Convert.ToInt32 accepts the surrounding spaces. A non-numeric entry throws
                // FormatException, and the catch below does not handle it.
                var ids = workItemIds.Split(',').Where(x => !string.IsNullOrWhiteSpace(x)).Select(i => Convert.ToInt32(i)).ToArray();
                var information = _dailyFacade.GetHistoricInformation(project, ids);
                return Json(new { history = information });
            }
            catch (System.InvalidOperationException ex)
            {
                // Only InvalidOperationException is converted; any other exception type
                // propagates.
                return ErrorResponse(ex.Message);
            }
        }

        public ActionResult SetWorkItemState(int workItemId, string state)
        {
            try
            {
                _dailyFacade.SetWorkItemState(workItemId, state);
                // Success returns an empty response with no body. A ValidationException from the
                // facade becomes an error response carrying its message.
                return new EmptyResult();
            }
            catch (ValidationException ex)
            {
                return ErrorResponse(ex.Message);
            }
        }

        public ActionResult SetAssignee(int workItemId, string assigneeName)
        {
            _dailyFacade.SetWorkItemAssignee(workItemId, assigneeName);
            // Returns an empty JSON object. Exceptions from the facade are not caught here.
            return Json(new { });
        }

        public ActionResult SetAssigneeAndState(int workItemId, string assigneeName, string state)
        {
            // Assignee and state are set in one facade call, instead of calling SetAssignee and
            // then SetWorkItemState.
            _dailyFacade.SetWorkItemAssigneeAndState(workItemId, assigneeName, state);
            return Json(new { });
        }
    }
}
