/*
 * Assembles the product backlog toolbar view model. Its inputs are the user settings, view state
 * and filters held in the application context, plus the work item type filter list and selection
 * menu produced by other presenters. Boolean state becomes CSS class or attribute strings. The
 * tree orientation and grouping enums become drop-down lists whose item values are the enum's
 * numeric value as invariant text, which matches the selected-value strings. Feature links are
 * offered only when the current project's configuration defines a feature work item type.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
    public class ToolbarPresenter : IToolbarPresenter
    {
        private readonly IApplicationContext _applicationContext;
        private readonly IVisibleWorkItemTypePresenter _visibleWorkItemTypePresenter;
        private readonly ISelectionMenuPresenter _selectionMenuPresenter;
        private readonly IProjectConfigurationService _projectConfigurations;

        public ToolbarPresenter(IVisibleWorkItemTypePresenter visibleWorkItemTypePresenter,
                                ISelectionMenuPresenter selectionMenuPresenter,
                                IApplicationContext applicationContext,
                                IProjectConfigurationService projectConfigurations)
        {
            _visibleWorkItemTypePresenter = visibleWorkItemTypePresenter;
            _selectionMenuPresenter = selectionMenuPresenter;
            _applicationContext = applicationContext;
            _projectConfigurations = projectConfigurations;
        }

        public ToolbarViewModel GetToolbarViewModel(BacklogContentViewModel backlogContentViewModel)
        {
            // The checkbox classes are the inverse of the filters. An active not-done filter hides
            // completed items, so its box is "unchecked", and likewise for hiding items from other
            // iterations. The unmapped and recently changed classes are always empty.
            var filtersMenuViewModel = new ViewModels.Shared.FiltersMenuViewModel
                                           {
                                               VisibleWorkItemTypes = _visibleWorkItemTypePresenter.GetVisibleWorkItemTypeViewModels(),
                                               CompletedWorkItemsCssClass = _applicationContext.Filters.NotDoneBacklogItemsFilterActivated() ? "unchecked" : "checked",
                                               ChildIterationCssClass = _applicationContext.Filters.HideBacklogItemsFromOtherIterationsFilterActivated() ? "unchecked" : "checked",
                                               UnmappedWorkItemsCssClass = string.Empty,
                                               RecentlyChangedCssClass = string.Empty,
                                           };

            // Selected values cast the enums to int while the list values cast to long; both print
            // the same digits, so enum value 2 gives "2" on both sides and the drop-down
            // preselects correctly. UnprioritizedItemsCount is always 0 here, and
            // DisplayFeatureLinksCheckedProperty is either "checked" or empty.
            return new ToolbarViewModel
            {
                ProductBacklogView = _applicationContext.UserSettings.ProductBacklogView,
                IterationNodeSelectedCssClass = _applicationContext.View.SelectedNodeType == Node.TreeType.Iteration ? "radioOn" : "radioOff",
                AreaNodeSelectedCssClass = _applicationContext.View.SelectedNodeType == Node.TreeType.Area ? "radioOn" : "radioOff",
                CanLoadFeatureLinks = CanLoadFeatureLinks(),
                DisplayFeatureLinksCheckedProperty = _applicationContext.View.DisplayFeatureLinks ? "checked" : "",
                FiltersMenuViewModel = filtersMenuViewModel,
                SelectedTreeOrientation = ((int)_applicationContext.UserSettings.ProductBacklogTreeOrientation).ToString(CultureInfo.InvariantCulture),
                TreeOrientations = GetTreeOrientationSelectListItems(_applicationContext.UserSettings.ProductBacklogTreeOrientation).ToList(),
                SelectedTreeGrouping = ((int)_applicationContext.UserSettings.ProductBacklogTreeGrouping).ToString(CultureInfo.InvariantCulture),
                TreeGroupings = GetTreeGroupingSelectListItems(_applicationContext.UserSettings.ProductBacklogTreeGrouping).ToList(),
                SelectionMenuViewModel = _selectionMenuPresenter.GetSelectionMenuViewModel(),
                UnprioritizedItemsCount = 0,
                SplitterState = _applicationContext.View.QuickAddVisibleState
            };
        }

        private bool CanLoadFeatureLinks()
        {
            // The configuration is looked up by the current project's Guid, and the result is read
            // without a null check.
            var projectConfiguration = _projectConfigurations.GetProjectConfiguration(_applicationContext.Project.CurrentProject.Guid, "");

            return (projectConfiguration.IsFeatureWorkItemTypeConfigured());
        }

        /// <summary>
        /// Yields exactly four items in a fixed order: Top, Bottom, Left, Right. Exactly one item
        /// is marked selected when the setting is one of these members. The sequence is lazy and is
        /// materialized by ToList in GetToolbarViewModel.
        /// </summary>
        private static IEnumerable<SelectListItem> GetTreeOrientationSelectListItems(TreeOrientation treeOrientation)
        {
            yield return new SelectListItem
                             {
                                 Text = Resources.Top,
                                 Value = ((long)TreeOrientation.Top).ToString(CultureInfo.InvariantCulture),
                                 Selected = treeOrientation == TreeOrientation.Top
                             };
            yield return new SelectListItem
                             {
                                 Text = Resources.Bottom,
                                 Value = ((long)TreeOrientation.Bottom).ToString(CultureInfo.InvariantCulture),
                                 Selected = treeOrientation == TreeOrientation.Bottom
                             };
            yield return new SelectListItem
                             {
                                 Text = Resources.Left,
                                 Value = ((long)TreeOrientation.Left).ToString(CultureInfo.InvariantCulture),
                                 Selected = treeOrientation == TreeOrientation.Left
                             };
            yield return new SelectListItem
                             {
                                 Text = Resources.Right,
                                 Value = ((long)TreeOrientation.Right).ToString(CultureInfo.InvariantCulture),
                                 Selected = treeOrientation == TreeOrientation.Right
                             };
        }

        /// <summary>
        /// Yields two items, None then Feature, marking the one equal to the current grouping as
        /// selected. If the setting holds any other value, neither item is selected.
        /// </summary>
        private static IEnumerable<SelectListItem> GetTreeGroupingSelectListItems(TreeGrouping treeGrouping)
        {
            yield return new SelectListItem
                             {
                                 Text = Resources.TreeGroupingNone,
                                 Value = ((long)TreeGrouping.None).ToString(CultureInfo.InvariantCulture),
                                 Selected = treeGrouping == TreeGrouping.None
                             };
            yield return new SelectListItem
                             {
                                 Text = Resources.Feature,
                                 Value = ((long)TreeGrouping.Feature).ToString(CultureInfo.InvariantCulture),
                                 Selected = treeGrouping == TreeGrouping.Feature
                             };
        }
    }
}
