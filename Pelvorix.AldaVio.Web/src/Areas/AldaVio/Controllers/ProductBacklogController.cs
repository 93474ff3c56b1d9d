/*
 * Serves the product backlog page and the JSON its client script requests: the page itself, paged
 * backlog items, feature links, hour and story-point burndown data, and child items created from a
 * template. Most actions take no project, iteration or area from the client but read whatever
 * ApplicationContext holds, such as the IterationId and AreaId written by
 * SidePanelController.SelectBacklog and SelectArea. View and welcome-dialog preferences are
 * written to ApplicationContext.UserSettings and take effect on the next Index render or
 * GetBacklogItems call.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Core.ProductBacklog.Templates;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Domain.Services.ProductManagement;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    using System;
    using System.Linq;
    using System.Web.Script.Serialization;
    using Models.ViewModels.Dashboard;

    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class ProductBacklogController : AldaVioAgileController
    {
        readonly IHourBurndownService _hourBurndownService;
        readonly IBurndownPresenter _burndownPresenter;
        readonly IStoryPointBurndownService _storyPointBurndownService;
        readonly IProductBacklogPresenter _productBacklogPresenter;
        readonly BacklogItemTemplateRepository _backlogItemTemplateRepository;
        readonly IFeatureService _featureService;

        /// <summary>
        /// ProductBacklogInPlaceEditorController and SidePanelController return the same board
        /// type, tying all three to the product backlog board.
        /// </summary>
        protected override BoardType BoardType => BoardType.ProductBacklog;

        public ProductBacklogController(
            IApplicationContextInitializer applicationContextInitializer,
            IHourBurndownService hourBurndownService,
            IBurndownPresenter burndownPresenter,
            IStoryPointBurndownService storyPointBurndownService,
            IProductBacklogPresenter productBacklogPresenter,
            BacklogItemTemplateRepository backlogItemTemplateRepository,
            IFeatureService featureService)
            : base(applicationContextInitializer)
        {
            _hourBurndownService = hourBurndownService;
			_burndownPresenter = burndownPresenter;
            _storyPointBurndownService = storyPointBurndownService;
            _productBacklogPresenter = productBacklogPresenter;
            _backlogItemTemplateRepository = backlogItemTemplateRepository;
            _featureService = featureService;
        }

        [HttpGet]
        [ValidateLicense("{EE89CD2B-DC53-4EBD-B006-189045590244}")]
        [ValidateConfiguration]
        public ActionResult Index()
        {
            // Only this action carries the license and configuration attributes; the JSON actions
            // below are reached without them.
            var viewModel = _productBacklogPresenter.GetProductBacklogViewModel();
            return View(viewModel);
        }

        [HttpGet]
        public ActionResult DefaultView()
        {
            // Redirecting to Index rebuilds the page under the new setting; GetBacklogItems reads
            // this same value to pick between its two JSON shapes.
            ApplicationContext.UserSettings.ProductBacklogView = ProductBacklogView.Default;
            return RedirectToAction("Index");
        }

        [HttpGet]
        public ActionResult TreeView()
        {
            ApplicationContext.UserSettings.ProductBacklogView = ProductBacklogView.Tree;
            return RedirectToAction("Index");
        }

        [HttpGet]
        public ActionResult GetHourBurndownData()
        {
            // Uses the iteration and area ids stored in ApplicationContext.Project, so the chart
            // follows the side panel's last selection; the empty string and false flags are fixed
            // here.
            var points = _hourBurndownService.GetHourBurndownPoints(
                ApplicationContext.Project.CurrentProject,
                String.Empty,
                false,
                ApplicationContext.Project.IterationId,
                ApplicationContext.Project.AreaId,
                false);

            // Both extra arguments are null; AllowGet is required because MVC's Json refuses GET
            // requests by default.
            var viewModel = _burndownPresenter.GetHourBurndownViewModel(points, null, null);

            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult GetStoryPointBurndownData()
        {
            // Unlike the hour burndown, this service takes the project name instead of the project
            // object, and it has no trailing flag.
            var points = _storyPointBurndownService.GetStoryPointBurndownPoints(ApplicationContext.Project.CurrentProject.Name, String.Empty,
                false, ApplicationContext.Project.IterationId, ApplicationContext.Project.AreaId);
            var viewModel = _burndownPresenter.GetPointsBurndownViewModel(points, null, null);
            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult GetBacklogItemsFeatureLinks(string backlogItemIds)
        {
            // The ids arrive in one string with '-' passed as the separator; Distinct drops
            // repeated ids so each backlog item is requested once.
            var backlogItemIdValues = backlogItemIds.SplitNonEmptyIntValues('-').Distinct().ToList();

            var links = _productBacklogPresenter.GetBacklogItemsFeatureLinks(backlogItemIdValues);
            return Json(new {items = links }, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult GetBacklogItems(int page, bool includeFeatures = true)
        {
            // Features come from the root backlog and root area, not the selected iteration and
            // area; with includeFeatures false the presenter receives null.
            var features = includeFeatures
                ? _featureService.FindAll(ApplicationContext.Project.RootBacklog.Id, ApplicationContext.Project.RootArea.Id)
                : null;
            var viewModel = _productBacklogPresenter.GetBacklogContentViewModel(features, page);

            if (ApplicationContext.UserSettings.ProductBacklogView == ProductBacklogView.Tree)
            {
                // In tree view the reply holds only the item tree, with no page count or feature
                // flag.
                return Json(new {items = viewModel.BacklogItemViewModels }, JsonRequestBehavior.AllowGet);
            }

            // The keys ifc and pc carry IsFeatureConfigured and PageCount, and client script
            // depends on these exact names.
            return Json(new
            {
                ifc = viewModel.IsFeatureConfigured,
                items = viewModel.PrioritizedItems,
                unprioritizedItems = viewModel.UnprioritizedItems,
                pc = viewModel.PageCount
            }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult UpdateSplitterSize(int size)
        {
            // The size is stored as given with no range check, and the empty reply gives the
            // client nothing but the HTTP status.
            ApplicationContext.View.ProductBacklogSplitterSize = size;
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ShowWelcomeDialog()
        {
            // This GET ends in a redirect so Index renders with the flag on, while
            // HideWelcomeDialog is a POST with an empty reply.
            ApplicationContext.UserSettings.ProductBacklogShowWelcomeDialog = true;
            return RedirectToAction("Index");
        }

        [HttpPost]
        public ActionResult HideWelcomeDialog()
        {
            ApplicationContext.UserSettings.ProductBacklogShowWelcomeDialog = false;
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult AddMultipleChildItems(string template, int parentId)
        {
            // Items are created under parentId in the current project, found by name; the POST
            // reply needs no AllowGet.
            var result = _backlogItemTemplateRepository.AddFromTemplate(
                ApplicationContext.Project.CurrentProject.Name, parentId, template);
            return Json(new
            {
                message = result.Message,
                numberOfCreatedItems = result.NumberOfCreatedItems,
                createdItemIds = result.CreatedItemIds,
                parentId = result.ParentId
            });
        }
    }
}
