/*
 * Serves the sprint task board. Index renders the board view model built by the sprint backlog
 * presenter, and two GET actions return hour and story point burndown series as JSON for the
 * current iteration and area. RefreshCards, UpdateState and GetChildItemsPopup render partial
 * views. The remaining actions change a backlog item or the ApplicationContext (selected
 * iteration, area, team member and team field, paging, expand/collapse state, filters) and answer
 * with an empty result. The base class passes the task board type to the context initializer
 * before each action runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers {
    [OutputCache(CacheProfile = "NoCache")]
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project |
                        NavigationContextLevels.Team)]
    public class SprintBacklogController : AldaVioAgileController {
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly ICardItemPresenter cardItemPresenter;
        private readonly IParentItemsPresenter parentItemsPresenter;
        private readonly IConfigurationEngine configurationEngine;
        private readonly ITaskBoardService taskBoardService;
        private readonly IBacklogRepository backlogRepository;
        private readonly ISprintBacklogPresenter sprintBacklogPresenter;
        private readonly IChildItemsPopupPresenter childItemsPopoupPresenter;
        private readonly IBacklogItemService backlogItemService;
        private readonly IAreaRepository areaRepository;
        private readonly IHourBurndownService hourBurndownService;
        private readonly IStoryPointBurndownService storyPointBurndownService;
        private readonly IBurndownPresenter burndownPresenter;

        /// <summary>
        /// Passed to the context initializer before every action of this controller.
        /// </summary>
        protected override BoardType BoardType => BoardType.TaskBoard;

        public SprintBacklogController(IApplicationContextInitializer applicationContextInitializer,
                                       IBacklogItemRepository backlogItemRepository,
                                       ICardItemPresenter cardItemPresenter,
                                       IParentItemsPresenter parentItemsPresenter,
                                       IConfigurationEngine configurationEngine,
                                       IBacklogRepository backlogRepository,
                                       ITaskBoardService taskBoardService,
                                       ISprintBacklogPresenter sprintBacklogPresenter,
                                       IChildItemsPopupPresenter childItemsPopoupPresenter,
                                       IBacklogItemService backlogItemService,
                                       IAreaRepository areaRepository,
                                       IHourBurndownService hourBurndownService,
                                       IBurndownPresenter burndownPresenter,
                                       IStoryPointBurndownService storyPointBurndownService) 
            : base(applicationContextInitializer) {
            this.backlogItemRepository = backlogItemRepository;
            this.cardItemPresenter = cardItemPresenter;
            this.parentItemsPresenter = parentItemsPresenter;
            this.configurationEngine = configurationEngine;
            this.taskBoardService = taskBoardService;
            this.backlogRepository = backlogRepository;
            this.sprintBacklogPresenter = sprintBacklogPresenter;
            this.childItemsPopoupPresenter = childItemsPopoupPresenter;
            this.backlogItemService = backlogItemService;
            this.areaRepository = areaRepository;
            this.hourBurndownService = hourBurndownService;
            this.burndownPresenter = burndownPresenter;
            this.storyPointBurndownService = storyPointBurndownService;
        }

        /// <summary>
        /// Only the full board page carries the license and configuration validation attributes;
        /// the data and partial actions below do not.
        /// </summary>
        [HttpGet]
        [ValidateLicense("{3A7B4F08-E8B6-4484-AE52-596BD51EFA83}")]
        [ValidateConfiguration]
        public ActionResult Index() {
            var model = sprintBacklogPresenter.GetTaskBoardViewModel();

            return View(model);
        }
        [HttpGet]
        public ActionResult GetHourBurndownData() {
            // Burndown points are limited to the iteration and area currently held in
            // ApplicationContext; the presenter receives null for both of its remaining arguments.
            var burndown =hourBurndownService.GetHourBurndownPoints(ApplicationContext.Project.CurrentProject, string.Empty, false, ApplicationContext.Project.IterationId, ApplicationContext.Project.AreaId, false);
            var chartData = burndownPresenter.GetHourBurndownViewModel(burndown, null, null);
            // AllowGet is required because MVC's Json result refuses GET requests by default, and
            // this action is a GET.
            return Json(chartData, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult GetStoryPointBurndownData()
        {
            // Same shape as the hour burndown, except that the service takes the project's name
            // rather than the project object.
            var burndown = storyPointBurndownService.GetStoryPointBurndownPoints(ApplicationContext.Project.CurrentProject.Name,string.Empty, false,  ApplicationContext.Project.IterationId, ApplicationContext.Project.AreaId);
            var chartData = burndownPresenter.GetPointsBurndownViewModel(burndown, null, null);
            return Json(chartData, JsonRequestBehavior.AllowGet);
        }


        [HttpGet]
        public ActionResult RefreshCards() {
            // Re-reads every item under the current backlog so the rendered BoardContents partial
            // reflects the latest stored values.
            var backlogItems = backlogItemRepository.GetBacklogItemsUnderBacklog();
            var parentViewModel = parentItemsPresenter.GetParentItemsViewModel(backlogItems);
            
            return View("BoardContents", parentViewModel);
        }

        [HttpPost]
        public ActionResult UpdateState(int backlogItemId, string columnType) {
            // Retrieves the current value.
            var backlogItem = backlogItemRepository.GetBacklogItem(backlogItemId);

            // Retrieves the new value.
            var column = configurationEngine.GetColumn(columnType);
            // The target state is the first state listed for this item's type in the column's
            // configuration. Single throws unless exactly one ColumnStates entry matches the type,
            // and First throws if that entry lists no states. For example, dropping a Task into a
            // column whose Task entry lists Active then Committed moves it to Active.
            var newState = column.ColumnStates.Single(x => x.BacklogItemType == backlogItem.BacklogItemType.Name).States.First();

            // If the update throws, the column configuration is returned as JSON instead of card
            // HTML, and the item is not re-read.
            try {
                taskBoardService.UpdateState(backlogItemId, newState, columnType);
            }
            catch (Exception) {
                return Json(column);
            }
            
            // Retrieves the updated backlog item.
            var items = backlogItemRepository.GetBacklogItemsUnderBacklog();
            var updatedBacklogItem = items.GetById(backlogItemId);
            // If GetById finds no item with this id in the re-read list, the state change stands
            // but no card is returned.
            if (updatedBacklogItem == null) {
                return new EmptyResult();
            }

            var typesAllowingChildren = configurationEngine.GetTypesAllowingChildrenOnSprintBacklog();
            // The card presenter receives null for its first argument, along with the types that
            // may have children on the sprint backlog.
            var cardViewModel = cardItemPresenter.GetCardItemViewModel(null, updatedBacklogItem, typesAllowingChildren);

            return View("CardItem", cardViewModel);
        }

        [HttpPost]
        public ActionResult SelectIteration(int iterationId) {
            Domain.Models.Backlog backlog;

            // An id equal to the current project's own id selects the project's root backlog; any
            // other id is looked up as an iteration backlog.
            if (iterationId == ApplicationContext.Project.CurrentProject.Id) {
                backlog = backlogRepository.GetRootBacklog(ApplicationContext.Project.CurrentProject);
            }
            else {
                backlog = backlogRepository.GetBacklog(ApplicationContext.Project.CurrentProject, iterationId);
            }

            // Reset the task board paging
            ApplicationContext.View.TaskBoardCurrentPage = 1;

            // IterationId is taken from the loaded backlog rather than from the argument, so the
            // context holds the id of the backlog actually selected.
            ApplicationContext.Project.IterationId = backlog.Id;
            ApplicationContext.Project.CurrentBacklog = backlog;

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectArea(int areaId) {
            // Both the area id and the looked-up area are stored, and CurrentStack is reset to 1.
            ApplicationContext.Project.AreaId = areaId;
            ApplicationContext.Project.CurrentArea = areaRepository.FindById(ApplicationContext.Project.CurrentProject.Id, areaId);
            ApplicationContext.View.CurrentStack = 1;
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectTeamMember(string teamMember) {
            // The name arrives URL-encoded and is decoded before being stored, so "A%20B" is
            // stored as "A B".
            ApplicationContext.Project.ActiveUser = WebUtility.UrlDecode(teamMember);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectTeamField(string teamFieldValue) {
            // Stored as given, without decoding, and CurrentStack is reset to 1 as for an area
            // change.
            ApplicationContext.Project.TeamField = teamFieldValue;
            ApplicationContext.View.CurrentStack = 1;
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetChildItemsPopup(int parentItemId) {
            // Retrieves the parent backlog item.
            var backlogItem = backlogItemRepository.GetBacklogItem(parentItemId);

            var viewModel = childItemsPopoupPresenter.GetChildItemPopupModel(backlogItem);

            return View("ChildItemsPopup", viewModel);            
        }

        [HttpPost]
        public ActionResult DeleteBacklogItem(int backlogItemId) {
            var backlogItems = backlogItemRepository.GetBacklogItemsUnderBacklog();
            // The service receives the full list under the backlog together with a one-element id
            // list naming the item to delete.
            backlogItemService.DeleteBacklogItems(backlogItems, new List<int> {backlogItemId});

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult CollapseAll(string backlogItemIds) {
            var backlogItemIdsList = GetBacklogItemIds(backlogItemIds);
            // Collapse, Expand and ClearState all receive ids parsed from the same comma-separated
            // string by GetBacklogItemIds.
            ApplicationContext.View.TaskBoardParentsView.Collapse(backlogItemIdsList);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ExpandAll(string backlogItemIds) {
            var backlogItemIdsList = GetBacklogItemIds(backlogItemIds);
            ApplicationContext.View.TaskBoardParentsView.Expand(backlogItemIdsList);
            return new EmptyResult();

        }

        [HttpPost]
        public ActionResult CollapseDoneItems(string backlogItemIds) {
            var backlogItemIdsList = GetBacklogItemIds(backlogItemIds);
            // The listed ids are passed to ClearState rather than Collapse.
            ApplicationContext.View.TaskBoardParentsView.ClearState(backlogItemIdsList);
            return new EmptyResult();
        }

        /// <summary>
        /// Parses a comma-separated id list, ignoring leading and trailing commas, so ",12,7,"
        /// gives [12, 7]. An empty segment, as in "12,,7", or an empty string makes int.Parse throw
        /// FormatException, and a null argument throws NullReferenceException.
        /// </summary>
        private static List<int> GetBacklogItemIds(string backlogItemIds) {
            return new List<int>(backlogItemIds.Trim(',').Split(',').Select(int.Parse));
        }

        [HttpPost]
        public ActionResult ToggleExpandCollapseParent(int backlogItemId) {
            var backlogItem = backlogItemRepository.GetBacklogItem(backlogItemId);
            // Toggle is given the loaded item rather than just its id.
            ApplicationContext.View.TaskBoardParentsView.Toggle(backlogItem);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectAllWorkItemTypes() {
            // An empty exclusion list means no work item type is filtered out.
            ApplicationContext.Filters.SetExcludedWorkItemTypes(new List<string>());
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ToggleWorkItemTypeFilter(string workItemType) {
            ApplicationContext.Filters.ToggleWorkItemTypeFilter(workItemType);
            
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleCompletedWorkItems() {
            // Filters are toggled by name; NotDoneBacklogItemsFilter and
            // HideBacklogItemsFromOtherIterationsFilter are also toggled under the same names by
            // ToolbarController.
            ApplicationContext.Filters.Toggle("NotDoneBacklogItemsFilter");

            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleChildIterationFilter() {
            ApplicationContext.Filters.Toggle("HideBacklogItemsFromOtherIterationsFilter");

            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleUnmappedWorkItemsFilter() {
            // This filter and UnchangedSinceYesterdayFilter are toggled here but not by
            // ToolbarController.
            ApplicationContext.Filters.Toggle("UnmappedWorkItemsFilter");

            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleUnchangedSinceYesterdayFilter() {
            ApplicationContext.Filters.Toggle("UnchangedSinceYesterdayFilter");

            return new EmptyResult();
        }
        
        [HttpPost]
        public ActionResult ChangeState(int backlogItemId, string allowedState) {
            // Retrieves the backlog item.
            var backlogItem = backlogItemRepository.GetBacklogItem(backlogItemId);
            // Unlike UpdateState, the target state comes straight from the request rather than
            // from column configuration, and no view is returned.
            backlogItemService.UpdateState(backlogItem, allowedState);

            return new EmptyResult();
        }
    }
}
