/*
 * Serves the fast-track board's web actions. Index runs the configuration tests and shows either
 * the board or the incomplete-configuration page. RefreshCards and UpdateState build partial views
 * (parent items, one card) from the backlog items under the backlog and the columns of the
 * fast-track configuration. The other posts change state held on the inherited ApplicationContext:
 * the selected area, the active user, and the expand or collapse state of parent items in
 * View.FastTrackParentsView. They return an empty result. The bulk expand and collapse actions
 * take ids as one comma-separated string, which GetBacklogItemIds parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.FastTrack;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    /// <summary>
    /// The board is reachable at project or team level, but RequireTeam still demands a team.
    /// Responses are never cached, because the board state changes on every post.
    /// </summary>
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    [OutputCache(CacheProfile = "NoCache")]
    [RequireTeam]
    public class FastTrackController : AldaVioAgileController
    {
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IFastTrackCardItemPresenter fastTrackCardItemPresenter;
        private readonly IConfigurationEngine configurationEngine;
        private readonly IFastTrackService fastTrackService;
        /// <summary>
        /// This one repository gives both the full column list of the configuration and single
        /// columns looked up by name.
        /// </summary>
        private readonly IFastTrackConfigurationRepository fastTrackColumnRepository;
        private readonly IFastTrackParentItemsPresenter fastTrackParentItemsPresenter;
        private readonly IFastTrackPresenter fastTrackPresenter;
        private readonly IChildItemsPopupPresenter childItemsPopoupPresenter;
        private readonly IBacklogItemService backlogItemService;
        private readonly IAreaRepository areaRepository;
        private readonly IIncompleteConfigurationPresenter incompleteConfigurationPresenter;
        private readonly IFastTrackConfigurationValidator fastTrackConfigurationValidator;

        /// <summary>
        /// Tells the AldaVioAgileController base that this controller serves the FastTrack board.
        /// </summary>
        protected override BoardType BoardType
        {
            get { return BoardType.FastTrack; }
        }

        /// <summary>
        /// Each dependency is stored as given, without null checks; only the context initializer
        /// goes to the base class.
        /// </summary>
        public FastTrackController(IApplicationContextInitializer applicationContextInitializer,
            IBacklogItemRepository backlogItemRepository, IFastTrackCardItemPresenter fastTrackCardItemPresenter,
            IFastTrackParentItemsPresenter fastTrackParentItemsPresenter, IConfigurationEngine configurationEngine,
            IFastTrackService fastTrackService, IFastTrackPresenter fastTrackPresenter,
            IChildItemsPopupPresenter childItemsPopoupPresenter, IBacklogItemService backlogItemService,
            IAreaRepository areaRepository, IFastTrackConfigurationRepository fastTrackColumnRepository,
            IFastTrackConfigurationValidator fastTrackConfigurationValidator,
            IIncompleteConfigurationPresenter incompleteConfigurationPresenter)
            : base(applicationContextInitializer)
        {
            this.fastTrackColumnRepository = fastTrackColumnRepository;
            this.backlogItemRepository = backlogItemRepository;
            this.fastTrackCardItemPresenter = fastTrackCardItemPresenter;
            this.fastTrackParentItemsPresenter = fastTrackParentItemsPresenter;
            this.configurationEngine = configurationEngine;
            this.fastTrackService = fastTrackService;
            this.fastTrackPresenter = fastTrackPresenter;
            this.childItemsPopoupPresenter = childItemsPopoupPresenter;
            this.backlogItemService = backlogItemService;
            this.areaRepository = areaRepository;
            this.fastTrackConfigurationValidator = fastTrackConfigurationValidator;
            this.incompleteConfigurationPresenter = incompleteConfigurationPresenter;
        }

        /// <summary>
        /// Only Index carries the license and configuration filters; the partial and post actions
        /// below rely on the class-level attributes alone.
        /// </summary>
        [HttpGet]
        [ValidateLicense("{91409993-41D6-438F-AC01-54726BC4261A}")]
        [ValidateConfiguration]
        public ActionResult Index()
        {
            // If any configuration test fails, the incomplete-configuration page is shown, and the
            // list of all results goes with it. The board itself is only built when every test
            // passes.
            var results = fastTrackConfigurationValidator.GetAllTestResults();
            foreach (var result in results)
            {
                if (result.Value == false) {
                    // The presenter gets the whole result set, passing entries included, together
                    // with the controller's UrlHelper.
                    var incompleteConfigurationViewModel = incompleteConfigurationPresenter.GetIncompleteConfigurationModel(results, Url);
                    return View("IncompleteConfiguration", incompleteConfigurationViewModel);
                }
            }

            // Reached only when no test returned false, which includes an empty result set.
            var viewModel = fastTrackPresenter.GetFastTrackViewModel();
            return View(viewModel);
        }

        [HttpGet]
        public ActionResult RefreshCards() {
            var backlogItems = backlogItemRepository.GetBacklogItemsUnderBacklog();
            // The board is the team's fast-track configuration, whose columns UpdateState finds by
            // name.
            var fastTrackBoard = new FastTrackBoard { Columns = fastTrackColumnRepository.GetFastTrackConfiguration().Columns };
            // The parent items are grouped against the current backlog held on
            // ApplicationContext.Project.
            var viewModel = fastTrackParentItemsPresenter.GetParentItemsViewModel(fastTrackBoard, backlogItems, ApplicationContext.Project.CurrentBacklog);
            return View("ParentItems", viewModel);
        }

        [HttpPost]
        public ActionResult UpdateState(int backlogItemId, string columnType) {
            // The posted column type is used as a column name; the state change happens before the
            // backlog is read again below, so that list is fetched after the update.
            var column = fastTrackColumnRepository.FindByName(columnType);
            fastTrackService.UpdateState(backlogItemId, column);

            var backlogItems = backlogItemRepository.GetBacklogItemsUnderBacklog();
            // The item is looked up in the whole backlog list, so any item outside that list falls
            // through to GetById with whatever that returns.
            var backlogItem = backlogItems.GetById(backlogItemId);

            // The card presenter gets the types that may have children on a sprint backlog, along
            // with the board and the item.
            var allowableTypes = configurationEngine.GetTypesAllowingChildrenOnSprintBacklog();
            var fastTrackBoard = new FastTrackBoard { Columns = fastTrackColumnRepository.GetFastTrackConfiguration().Columns };
            var viewModel = fastTrackCardItemPresenter.GetCardItemViewModel(fastTrackBoard, backlogItem, allowableTypes);
            return View("CardItem", viewModel);
        }

        [HttpPost]
        public ActionResult SelectArea(int areaId)
        {
            // AreaId and CurrentArea are set together, the area looked up by the current project's
            // id, so the two stay consistent.
            ApplicationContext.Project.AreaId = areaId;
            ApplicationContext.Project.CurrentArea = areaRepository.FindById(ApplicationContext.Project.CurrentProject.Id, areaId);
            // Every area change also resets CurrentStack to 1.
            ApplicationContext.View.CurrentStack = 1;

            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectTeamMember(string teamMember)
        {
            // The posted name is stored as given; nothing checks it against the team, so null or
            // empty text is stored too.
            ApplicationContext.Project.ActiveUser = teamMember;

            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetChildItemsPopup(int parentItemId)
        {
            // The parent is read by id on its own, not picked out of the backlog list.
            var parentItem = backlogItemRepository.GetBacklogItem(parentItemId);
            var childItemsPopupModel = childItemsPopoupPresenter.GetChildItemPopupModel(parentItem);

            return View("ChildItemsPopup", childItemsPopupModel);
        }

        [HttpPost]
        public ActionResult DeleteBacklogItem(int backlogItemId) {
            // The delete goes through the service with the full backlog list and a single-id list.
            var backlogItems = backlogItemRepository.GetBacklogItemsUnderBacklog();
            backlogItemService.DeleteBacklogItems(backlogItems, new List<int>() { backlogItemId });
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ToggleExpandCollapseParent(int backlogItemId) {
            var backlogItem = backlogItemRepository.GetBacklogItem(backlogItemId);
            // Toggle gets the item object, while the bulk actions below pass only ids.
            ApplicationContext.View.FastTrackParentsView.Toggle(backlogItem);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult CollapseAll(string backlogItemIds) {
            var ids = GetBacklogItemIds(backlogItemIds);
            // Collapse marks the listed ids, for example ",12,34," collapses items 12 and 34.
            ApplicationContext.View.FastTrackParentsView.Collapse(ids);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ExpandAll(string backlogItemIds) {
            var ids = GetBacklogItemIds(backlogItemIds);
            // The same id format as CollapseAll; Expand marks the listed ids expanded.
            ApplicationContext.View.FastTrackParentsView.Expand(ids);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult CollapseDoneItems(string backlogItemIds) {
            var ids = GetBacklogItemIds(backlogItemIds);
            // Done items are not marked collapsed; their stored state is cleared with ClearState.
            ApplicationContext.View.FastTrackParentsView.ClearState(ids);
            return new EmptyResult();
        }

        /// <summary>
        /// The input is a comma-separated list with optional commas at either end, e.g. ",12,34,"
        /// becomes [12, 34]. An empty string, an empty entry such as "1,,2", or a non-number makes
        /// int.Parse throw a FormatException.
        /// </summary>
        private static List<int> GetBacklogItemIds(string backlogItemIds)
        {
            // Trim removes only commas, but int.Parse also accepts spaces around a number by
            // default, so " 12, 34" still gives 12 and 34; nothing is parsed until the list is
            // built.
            var ids = backlogItemIds.Trim(',').Split(',').Select(int.Parse);
            // Building the list runs int.Parse over every part, so a bad id throws here, before
            // the calling action changes any view state.
            return new List<int>(ids);
        }
    }

    
}
