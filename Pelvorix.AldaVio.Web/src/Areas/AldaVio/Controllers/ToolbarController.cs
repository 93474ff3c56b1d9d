/*
 * Handles the product backlog toolbar. Most actions store one choice in ApplicationContext and
 * answer with an empty result: a quick-add setting, a work item type or named filter, the tree
 * node type, feature link display, or the user's tree orientation and grouping. Three actions
 * build markup instead. The bulk state change dialog is built from each type's configured workflow
 * states, and two feature submenus are rendered to HTML strings through
 * DropdownHelperExtensions.SubMenu.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Extensions;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers {
    [OutputCache(CacheProfile = "NoCache")]
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project |
                        NavigationContextLevels.Team)]
    public class ToolbarController : AldaVioAgileController {
        private readonly IConfigurationEngine _configurationEngine;
        private readonly IProductBacklogPresenter _productBacklogPresenter;

        /// <summary>
        /// Product backlog, not task board, so the context initializer is given the product backlog
        /// board for every toolbar action. This includes the filter toggles that share their names
        /// with SprintBacklogController.
        /// </summary>
        protected override BoardType BoardType => BoardType.ProductBacklog;

        public ToolbarController(IApplicationContextInitializer applicationContextInitializer, 
                                IConfigurationEngine configurationEngine,
                                IProductBacklogPresenter productBacklogPresenter) 
            : base(applicationContextInitializer) {
            _configurationEngine = configurationEngine;
            _productBacklogPresenter = productBacklogPresenter;
        }

        #region Quick Add

        [HttpPost]
        public ActionResult ToggleQuickAdd(bool state)
        {
            // Stores the visibility sent by the client as is; nothing flips it here.
            ApplicationContext.View.QuickAddVisibleState = state;
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectQuickAddParentWorkItemType(string workItemType) {
            ApplicationContext.View.QuickAddParentWorkItemType = workItemType;
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectQuickAddChildWorkItemType(string workItemType) {
            ApplicationContext.View.QuickAddChildWorkItemType = workItemType;
            return new EmptyResult();
        }
        #endregion

        [HttpPost]
        public ActionResult SelectAllWorkItemTypes() {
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
            ApplicationContext.Filters.Toggle("NotDoneBacklogItemsFilter");

            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleChildIterationFilter() {
            ApplicationContext.Filters.Toggle("HideBacklogItemsFromOtherIterationsFilter");

            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleIteration() {
            // Sets rather than flips: every call selects the iteration tree, and ToggleArea below
            // always selects the area tree.
            ApplicationContext.View.SelectedNodeType = Node.TreeType.Iteration;
            
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult ToggleArea() {
            ApplicationContext.View.SelectedNodeType = Node.TreeType.Area;

            return new EmptyResult();
        }
        
        [HttpGet]
        public ActionResult ToggleDisplayFeatureLinks(bool displayFeatureLinks) {
            ApplicationContext.View.DisplayFeatureLinks = displayFeatureLinks;
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectTreeOrientation(TreeOrientation treeOrientation) {
            // Tree orientation and grouping go into UserSettings, unlike the other choices, which
            // go into View or Filters.
            ApplicationContext.UserSettings.ProductBacklogTreeOrientation = treeOrientation;
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SelectTreeGrouping(TreeGrouping treeGrouping) {
            ApplicationContext.UserSettings.ProductBacklogTreeGrouping = treeGrouping;
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetBulkStateChangePartialView() {
            // Builds one entry per work item type, each pairing the type with its allowed states
            // as select list items.
            var workItemAllowedStatesByType = _configurationEngine.GetWorkflowStatesByType()
                .Select(x => new WorkItemAllowedStatesByType() {Type = x.Key, AllowedStates = SelectList(x.Value).ToList()}).ToList();

            return PartialView("_BulkStateChangeDialog", workItemAllowedStatesByType);
        }

        /// <summary>
        /// Lazily yields a blank item first, then one item per value sorted with the default string
        /// comparer, with text and value both set to the state name. So ["Closed", "Active"] gives
        /// a blank item, then Active, then Closed. The blank item has null text and value.
        /// </summary>
        private IEnumerable<SelectListItem> SelectList(IEnumerable<string> values) {
            yield return new SelectListItem();
            foreach (var x in values.OrderBy(x => x))
                yield return new SelectListItem() {Text = x, Value = x};
        }

        /// <summary>
        /// No verb attribute, so any HTTP method reaches this action. Feature ids are formatted
        /// with the invariant culture so the data-featureid values do not depend on the server's
        /// culture, and the submenu is returned as raw HTML content.
        /// </summary>
        public ActionResult GetFeaturesNotDonePartialView() {
            var features = _productBacklogPresenter.GetFeaturesNotDone();
            var featureItems = features.Select(feature => new SelectListItem() { Text = feature.Title, Value = feature.Id.ToString(CultureInfo.InvariantCulture) }).ToList();
            const string selectListName = "features";
            return Content(DropdownHelperExtensions.SubMenu(null, selectListName, Resources.LinkToFeature, "data-featureid", featureItems).ToHtmlString());
        }

        /// <summary>
        /// Same as GetFeaturesNotDonePartialView but limited to features of the given area, with
        /// its own select list name and label.
        /// </summary>
        public ActionResult GetFeaturesByAreaNotDonePartialView(int areaId)
        {
            var features = _productBacklogPresenter.GetFeaturesByAreaNotDone(areaId);
            var featureItems = features.Select(feature => new SelectListItem { Text = feature.Title, Value = feature.Id.ToString(CultureInfo.InvariantCulture) }).ToList();
            const string selectListName = "featuresByArea";
            return Content(DropdownHelperExtensions.SubMenu(null, selectListName, Resources.LinkToFeatureByArea, "data-featureid", featureItems).ToHtmlString());
        }

        /// <summary>
        /// Per-type row for the bulk state change dialog; the constructor starts AllowedStates as
        /// an empty list.
        /// </summary>
        public class WorkItemAllowedStatesByType {
            public string Type { get; set; }
            public List<SelectListItem> AllowedStates { get; set; }

            public WorkItemAllowedStatesByType() {
                AllowedStates = new List<SelectListItem>();
            }
        }
    }
}
