/*
 * Serves the FastTrack board: Index renders the whole board, and the remaining actions answer the
 * page's follow-up requests. Read-only requests return burndown chart data as JSON or re-render
 * one part of the board as a named view (board contents, a single card, the child items popup).
 * Write requests change work items through the services, or change the iteration, area, team
 * member, team field, filters and expand/collapse state held on ApplicationContext, and return an
 * empty body. Several actions reload the current iteration's backlog with details only to get the
 * board id, then look up the board configuration. Values that SelectIteration and SelectArea store
 * on ApplicationContext.Project are the ones that later chart, refresh and card requests read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Newtonsoft.Json;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    /// <summary>
    /// Every action inherits these attributes, and the route area admits both project-level and
    /// team-level navigation contexts.
    /// </summary>
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    [OutputCache(CacheProfile = "NoCache")]
    public class CustomBoardsController : AldaVioAgileController
    {
        /// <summary>
        /// Collaborators received through the constructor; nothing here checks them for null, so a
        /// missing one shows up only when an action uses it.
        /// </summary>
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IFastTrackCardItemPresenter fastTrackCardItemPresenter;
        private readonly IConfigurationEngine configurationEngine;
        private readonly IFastTrackService fastTrackService;
        private readonly IFastTrackBoardRepository fastTrackBoardRepository;
        private readonly IFastTrackParentItemsPresenter fastTrackParentItemsPresenter;
        private readonly IFastTrackPresenter fastTrackPresenter;
        private readonly IFastTrackChildItemsPopupPresenter fastTrackChildItemsPopupPresenter;
        private readonly IBacklogItemService backlogItemService;
        private readonly IAreaRepository areaRepository;
        private readonly IBacklogRepository backlogRepository;
        private readonly IHourBurndownService hourBurndownService;
        private readonly IBurndownPresenter burndownPresenter;
        private readonly IStoryPointBurndownService storyPointBurndownService;
        private readonly IFastTrackFilterIterationsAndAreasPresenter fastTrackFilterIterationsAndAreasPresenter;

        /// <summary>
        /// Reports the FastTrack board type to the base controller.
        /// </summary>
        protected override BoardType BoardType => BoardType.FastTrack;

        /// <summary>
        /// Only the context initializer goes to the base class; the other dependencies are kept in
        /// the fields above.
        /// </summary>
        public CustomBoardsController(
            IApplicationContextInitializer applicationContextInitializer,
            IBacklogItemRepository backlogItemRepository,
            IFastTrackCardItemPresenter fastTrackCardItemPresenter,
            IFastTrackParentItemsPresenter fastTrackParentItemsPresenter,
            IConfigurationEngine configurationEngine,
            IFastTrackService fastTrackService,
            IFastTrackPresenter fastTrackPresenter,
            IFastTrackChildItemsPopupPresenter fastTrackChildItemsPopupPresenter,
            IBacklogItemService backlogItemService,
            IAreaRepository areaRepository,
            IFastTrackBoardRepository fastTrackBoardRepository,
            IBacklogRepository backlogRepository,
            IHourBurndownService hourBurndownService,
            IBurndownPresenter burndownPresenter,
            IStoryPointBurndownService storyPointBurndownService,
            IFastTrackFilterIterationsAndAreasPresenter fastTrackFilterIterationsAndAreasPresenter)
            : base(applicationContextInitializer)
        {
            this.fastTrackBoardRepository = fastTrackBoardRepository;

            this.backlogItemRepository = backlogItemRepository;
            this.fastTrackCardItemPresenter = fastTrackCardItemPresenter;
            this.fastTrackParentItemsPresenter = fastTrackParentItemsPresenter;
            this.configurationEngine = configurationEngine;
            this.fastTrackService = fastTrackService;
            this.fastTrackPresenter = fastTrackPresenter;
            this.fastTrackChildItemsPopupPresenter = fastTrackChildItemsPopupPresenter;
            this.backlogItemService = backlogItemService;
            this.areaRepository = areaRepository;
            this.backlogRepository = backlogRepository;
            this.hourBurndownService = hourBurndownService;
            this.burndownPresenter = burndownPresenter;
            this.storyPointBurndownService = storyPointBurndownService;
            this.fastTrackFilterIterationsAndAreasPresenter = fastTrackFilterIterationsAndAreasPresenter;
        }

        /// <summary>
        /// This entry action is the only one in the controller with the license and configuration
        /// filters, which run before the board model is built.
        /// </summary>
        [HttpGet]
        [ValidateLicense("{91409993-41D6-438F-AC01-54726BC4261A}")]
        [ValidateConfiguration]
        public ActionResult Index()
        {
            FastTrackViewModel viewModel = fastTrackPresenter.GetFastTrackViewModel();

            return View(viewModel);
        }

        [HttpGet]
        public ActionResult GetHourBurndownData()
        {
            // Uses the iteration and area ids currently on ApplicationContext, which
            // SelectIteration and SelectArea overwrite; AllowGet is required because MVC refuses
            // to send JSON in answer to a GET by default.
            CategorizedChartData data = hourBurndownService
                .GetHourBurndownPoints(ApplicationContext.Project.CurrentProject, string.Empty, false, ApplicationContext.Project.IterationId, ApplicationContext.Project.AreaId);

            CategorizedChartViewModel viewModel = burndownPresenter.GetHourBurndownViewModel(data);
            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult GetStoryPointBurndownData()
        {
            // Unlike the hour burndown, this passes the project's Name rather than the project
            // object; the other arguments follow the same pattern.
            CategorizedChartData data = storyPointBurndownService
                .GetStoryPointBurndownPoints(
                    ApplicationContext.Project.CurrentProject.Name,
                    string.Empty,
                    false,
                    ApplicationContext.Project.IterationId,
                    ApplicationContext.Project.AreaId);
            CategorizedChartViewModel viewModel = burndownPresenter.GetPointsBurndownViewModel(data);
            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult RefreshCards()
        {
            // The backlog is loaded with details because its Details carry the BoardId of the
            // board configuration.
            var backlog = backlogRepository
                .GetBacklog(
                    ApplicationContext.Project.CurrentProject,
                    ApplicationContext.Project.IterationId,
                    includeDetails: true);

            // When no board matches that id, a default FastTrackBoard is used, so the contents
            // still render.
            FastTrackBoard fastTrackBoard = fastTrackBoardRepository.FindById(backlog.Details.BoardId)
                                                ?? new FastTrackBoard();
            var fastTrackBacklogItems = backlogItemRepository.GetBacklogItemsUnderBacklog();
            ParentItemsViewModel viewModel = fastTrackParentItemsPresenter.GetParentItemsViewModel(
                fastTrackBoard,
                fastTrackBacklogItems,
                backlog);

            // Renders the "BoardContents" view, not a view named after this action, so the page
            // can replace only the board area.
            return View("BoardContents", viewModel);
        }

        [HttpPost]
        public ActionResult SaveSelectedIterationsAndAreasFilter(string iterationIds, string areaIds)
        {
            // Both parameters must be JSON arrays of strings, e.g. ["A","B"]; malformed JSON
            // throws here, before the filter is touched.
            List<string> allAreaPaths = JsonConvert.DeserializeObject<List<string>>(areaIds);
            List<string> allIterationPaths = JsonConvert.DeserializeObject<List<string>>(iterationIds);

            ApplicationContext.Filters.ActivateSelectedIterationsAndAreasFilter(allIterationPaths, allAreaPaths);
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult DeactivateSelectedIterationsAndAreasfilters()
        {
            // Although this is a GET, it changes the filter state on ApplicationContext.
            ApplicationContext.Filters.DeactivateSelectedIterationsAndAreasFilter();
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetSelectedIterationsAndAreasFilter()
        {
            FilterIterationsAndAreasViewModel viewModel =
                fastTrackFilterIterationsAndAreasPresenter.GetFilterIterationsAndAreasViewModel();

            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }
        
        /// <summary>
        /// Moves a card to the column named by columnType, then returns that card re-rendered so
        /// the page can swap it in place.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateState(int backlogItemId, string columnType)
        {
            var backlog = backlogRepository
                .GetBacklog(
                    ApplicationContext.Project.CurrentProject,
                    ApplicationContext.Project.IterationId,
                    includeDetails: true);

            // The board is looked up from the current iteration's backlog details, the same way
            // RefreshCards does.
            FastTrackBoard fastTrackBoard = fastTrackBoardRepository.FindById(backlog.Details.BoardId);
            FastTrackColumn column = fastTrackBoard.FindColumn(columnType);

            IBacklogItem backlogItem = fastTrackService.UpdateState(backlogItemId, column);

            // The card is built from the item that UpdateState returned, along with the work item
            // types configuration allows to have children on the sprint backlog.
            List<string> allowedChildTypes = configurationEngine.GetTypesAllowingChildrenOnSprintBacklog();
            CardItemViewModel viewModel = fastTrackCardItemPresenter
                .GetCardItemViewModel(fastTrackBoard, backlogItem, allowedChildTypes);

            return View("CardItem", viewModel);
        }

        [HttpPost]
        public ActionResult ToggleExpedite(int backlogItemId)
        {
            // The service flips the item's expedite marking; the response has no body.
            fastTrackService.ToggleExpedite(backlogItemId);
            return new EmptyResult();
		}

        [HttpPost]
        public ActionResult SelectIteration(int iterationId)
        {
            // The id is stored first, and the current backlog is then reloaded for that iteration
            // without details; later burndown and refresh requests read the new id.
            ApplicationContext.Project.IterationId = iterationId;
            ApplicationContext.Project.CurrentBacklog = backlogRepository
                .GetBacklog(ApplicationContext.Project.CurrentProject, iterationId);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectArea(int areaId)
        {
            // Both the id and the resolved area object are stored, and the card stack is reset to
            // Active, as SelectTeamField also does.
            ApplicationContext.Project.AreaId = areaId;
            ApplicationContext.Project.CurrentArea = areaRepository
                .FindById(ApplicationContext.Project.CurrentProject.Id, areaId);

            ApplicationContext.View.CurrentStack = (int)CardsStackView.Type.Active;
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectTeamMember(string teamMember)
        {
            // The value is URL-decoded once more after model binding, so "a%20b" is stored as "a
            // b" and a literal "+" becomes a space.
            ApplicationContext.Project.ActiveUser = WebUtility.UrlDecode(teamMember);
			return new EmptyResult();
		}

        [HttpPost]
        public ActionResult SelectTeamField(string teamFieldValue)
        {
            // Stored exactly as posted, with no extra decoding, unlike SelectTeamMember.
            ApplicationContext.Project.TeamField = teamFieldValue;

            ApplicationContext.View.CurrentStack = (int)CardsStackView.Type.Active;
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetChildItemsPopup(int parentItemId)
        {
            // The parent item and the board configuration are the two inputs the popup presenter
            // needs.
            IBacklogItem parentItem = backlogItemRepository.GetBacklogItem(parentItemId);
            var backlog = backlogRepository
                .GetBacklog(
                    ApplicationContext.Project.CurrentProject,
                    ApplicationContext.Project.IterationId,
                    includeDetails: true);
            FastTrackBoard fastTrackBoard = fastTrackBoardRepository.FindById(backlog.Details.BoardId);
            ChildItemsPopupViewModel viewModel = fastTrackChildItemsPopupPresenter.GetChildItemPopupModel(parentItem, fastTrackBoard);

            return View("ChildItemsPopup", viewModel);
        }

        [HttpPost]
        public ActionResult DeleteBacklogItem(int backlogItemId)
        {
            // The service receives every item under the backlog together with a one-element id
            // list, and works out the target from that set.
            var backlogItems = backlogItemRepository.GetBacklogItemsUnderBacklog();

            backlogItemService.DeleteBacklogItems(backlogItems, new List<int> { backlogItemId });
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ToggleExpandCollapseParent(int backlogItemId)
        {
            IBacklogItem parent = backlogItemRepository.GetBacklogItem(backlogItemId);

            // Flips the stored expanded state of this one parent.
            ApplicationContext.View.FastTrackParentsView.Toggle(parent);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult CollapseAll(string backlogItemIds)
        {
            // Ids come from a comma-separated string; see GetBacklogItemIds for the accepted
            // format.
            List<int> backlogItemIdsList = GetBacklogItemIds(backlogItemIds);
            ApplicationContext.View.FastTrackParentsView.Collapse(backlogItemIdsList);

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ExpandAll(string backlogItemIds)
        {
            List<int> backlogItemIdsList = GetBacklogItemIds(backlogItemIds);
            ApplicationContext.View.FastTrackParentsView.Expand(backlogItemIdsList);

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult CollapseDoneItems(string backlogItemIds)
        {
            List<int> backlogItemIdsList = GetBacklogItemIds(backlogItemIds);
            // This clears the stored expand/collapse state of the listed ids rather than marking
            // them collapsed.
            ApplicationContext.View.FastTrackParentsView.ClearState(backlogItemIdsList);

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectAllWorkItemTypes()
        {
            // An empty exclusion list means no work item type is filtered out.
            ApplicationContext.Filters.SetExcludedWorkItemTypes(new List<string>());

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ToggleWorkItemTypeFilter(string workItemType)
        {
            // Adds the type to the filter, or removes it, depending on its current state.
            ApplicationContext.Filters.ToggleWorkItemTypeFilter(workItemType);

            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleCompletedWorkItems()
        {
            // The filter is chosen by a name string, so these literals must match the names the
            // filter set uses.
            ApplicationContext.Filters.Toggle("NotDoneBacklogItemsFilter");

            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleChildIterationFilter()
        {
            ApplicationContext.Filters.Toggle("HideBacklogItemsFromOtherIterationsFilter");

            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleUnchangedSinceYesterdayFilter()
        {
            ApplicationContext.Filters.Toggle("UnchangedSinceYesterdayFilter");

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ChangeState(int backlogItemId, string allowedState)
        {
            // The item is loaded first because the service takes the item itself, along with the
            // target state string.
            IBacklogItem backlogItem = backlogItemRepository.GetBacklogItem(backlogItemId);
            backlogItemService.UpdateState(backlogItem, allowedState);

            return new EmptyResult();
        }

        /// <summary>
        /// Outer commas are trimmed before splitting, so "3,5,8," gives [3,5,8], and spaces around
        /// a number are accepted by int.Parse. An empty string, an inner empty entry such as
        /// "3,,5", or a non-number throws FormatException.
        /// </summary>
        private static List<int> GetBacklogItemIds(string backlogItemIds)
        {
            return new List<int>(backlogItemIds
                .Trim(',')
                .Split(',')
                .Select(int.Parse));
        }
    }
}
