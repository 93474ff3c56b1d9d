/*
 * Converts backlog items into card view models, either one item at a time or as a tree that
 * follows parent links. Both public paths first build a BuilderContext: a per-call snapshot of the
 * application context plus the project's sorted child template names. Every card in that call
 * shares the context, so its name caches cut repeated repository lookups. Colours, card fields,
 * allowed states and several CSS classes come from the configuration engine. The tree path starts
 * with the items whose parent is NoParentId and recurses into children, attaching each item's
 * feature parent when a feature collection is supplied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.ProductBacklog.Templates;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Services.ProductManagement;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
    public class BacklogItemPresenter : IBacklogItemPresenter
    {
        /// <summary>
        /// Serves two roles: the parent key that selects top-level items in GetChildren, and the
        /// FeatureId given to a card that has no feature.
        /// </summary>
        private const int NoParentId = 0;

        private readonly IConfigurationEngine configurationEngine;
        private readonly IApplicationContext applicationContext;
        private readonly IBacklogRepository backlogRepository;
        private readonly IAreaRepository areaRepository;
        private readonly BacklogItemTemplateRepository backlogItemTemplateRepository;

        public BacklogItemPresenter(
            IConfigurationEngine configurationEngine,
            IApplicationContext applicationContext,
            IBacklogRepository backlogRepository,
            IAreaRepository areaRepository, 
            BacklogItemTemplateRepository backlogItemTemplateRepository)
        {
            this.configurationEngine = configurationEngine;
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
            this.backlogItemTemplateRepository = backlogItemTemplateRepository;
        }

        public List<BacklogItemViewModel> GetBacklogItemViewModels(BacklogItems backlogItems, FeatureCollection features)
        {
            // One context per call, so its iteration and area name caches live only for this tree
            // build.
            var buildContext = InitializeBuild();
            return InnerGetBacklogItemViewModels(backlogItems, features, NoParentId, buildContext);
        }

        public BacklogItemViewModel GetBacklogItemViewModel(IBacklogItem backlogItem)
        {
            // A null feature gives a card with FeatureId 0 and an empty FeatureTitle.
            return GetBacklogItemViewModel(backlogItem, null);
        }

        public BacklogItemViewModel GetBacklogItemViewModel(IBacklogItem backlogItem, Feature feature)
        {
            var queryContext = InitializeBuild();
            return InnerBacklogItemViewModel(backlogItem, feature, queryContext);
        }

        private BuilderContext InitializeBuild()
        {
            // Names are sorted with the default string comparer. This one list instance is then
            // handed to every card built with this context.
            var queryContext = new BuilderContext(backlogRepository, areaRepository)
                                    {
                                        SelectedIterationId = applicationContext.Project.IterationId,
                                        CurrentBoardType = applicationContext.View.BoardType,
                                        CurrentProject = applicationContext.Project.CurrentProject,
                                        SelectedAreaId = applicationContext.Project.AreaId,
                                        SelectedNodeType = applicationContext.View.SelectedNodeType,
                                        DisplayFeatureLinks = applicationContext.View.DisplayFeatureLinks,
                                        ProductBacklogParentsView = applicationContext.View.PlanningBoardParentsView,
                                        ChildItemTemplates = backlogItemTemplateRepository
                                                                    .Get(applicationContext.Project.CurrentProject.Name)
                                                                    .Select(x => x.Name)
                                                                    .OrderBy(x=>x)
                                                                    .ToList()
                                    };
            return queryContext;
        }

        private BacklogItemViewModel InnerBacklogItemViewModel(IBacklogItem backlogItem, Feature feature, BuilderContext queryContext)
        {
            // Read once and used twice: to decide CanDelete and to build the state drop-down.
            var allowedStates = backlogItem.AllowedStates;

            // StateLetter takes the first character of State, so State must be non-empty here.
            // CanDelete is true only when the cloaked state is among the allowed states. The
            // backlog and area name columns get the "hides" class unless the tree currently shown
            // is of that kind.
            return new BacklogItemViewModel
            {
                Id = backlogItem.Id,
                Title = backlogItem.Title,
                Color = configurationEngine.GetColorFor(backlogItem.BacklogItemType.Name),
                BacklogId = backlogItem.IterationId,
                AreaId = backlogItem.AreaId,
                Rank = backlogItem.Rank,
                CustomFields = GetCustomFields(backlogItem),
                WorkItemType = backlogItem.BacklogItemType.Name,
                AddChildLinkCssClass = GetAddChildLinkCssClass(backlogItem.BacklogItemType),
                CanDelete = allowedStates.Contains(configurationEngine.CloakedState),
                BacklogName = queryContext.GetBacklogName(backlogItem.IterationId),
                BacklogNameClass = queryContext.SelectedNodeType == Node.TreeType.Iteration ? string.Empty : "hides",
                AreaName = queryContext.GetAreaName(backlogItem.AreaId),
                AreaNameClass = queryContext.SelectedNodeType == Node.TreeType.Area ? string.Empty : "hides",
                DisplayFeatureLinks = queryContext.DisplayFeatureLinks,
                AssignedTo = backlogItem.AssignedTo,
                State = backlogItem.State,
                StateLetter = backlogItem.State[0].ToString(CultureInfo.InvariantCulture),
                StateColor = configurationEngine.GetStateColor(backlogItem),
                AllowedStates = AllowedStates(backlogItem, allowedStates),
                DoneCssClass = backlogItem.IsNotDone ? string.Empty : "workItemDone",
                InProgressCssClass = backlogItem.IsInProgress ? "workItemInProgress" : string.Empty,
                SortableDisabledClass = configurationEngine.GetVisibleWorkItemType(backlogItem.BacklogItemType) == null ? "sortable-disabled" : string.Empty,
                FeatureId = feature == null ? NoParentId : feature.Id,
                FeatureTitle = feature == null ? string.Empty : feature.Title,
                IsBlocked = backlogItem.IsBlocked(),
                ExpandCollapseCssClass = queryContext.GetParentState(backlogItem) == ParentState.Expanded ? "expanded" : "collapsed",
                ChildItemTemplates = queryContext.ChildItemTemplates,
                TeamField = backlogItem.Project.TeamFieldConfiguration == null ? null : backlogItem.TeamField,
            };
        }

        private List<SelectListItem> AllowedStates(IBacklogItem backlogItem, IEnumerable<string> allowedStates)
        {
            // Both the current state and the cloaked state are dropped. Example: allowed states
            // {Active, Resolved, Closed, cloaked} with current state Active give a drop-down of
            // Resolved and Closed. Except also removes duplicate names.
            string[] stateOptionsToFilter = { backlogItem.State, configurationEngine.CloakedState };
            return allowedStates.Except(stateOptionsToFilter).Select(s => new SelectListItem { Text = s, Value = s }).ToList();
        }

        private List<BacklogItemViewModel> InnerGetBacklogItemViewModels(BacklogItems backlogItems, FeatureCollection features, Int32 parentId, BuilderContext queryContext)
        {
            // Only the direct children of parentId; deeper levels come from the recursion below.
            var sameParents = backlogItems.GetChildren(parentId);
            var backlogItemViewModels = new List<BacklogItemViewModel>();

            foreach (var backlogItem in sameParents)
            {
                // With no feature collection every card gets no feature. Otherwise each item's
                // feature parent is looked up by the item's id.
                var feature = features != null ? features.GetParent(backlogItem.Id) : null;
                var backlogItemViewModel = InnerBacklogItemViewModel(backlogItem, feature, queryContext);
                // Recursion happens only when the item reports children. For a leaf,
                // ChildBacklogItems keeps whatever default the view model has.
                if (backlogItem.HasChildren) backlogItemViewModel.ChildBacklogItems = InnerGetBacklogItemViewModels(backlogItems, features, backlogItem.Id, queryContext);

                backlogItemViewModels.Add(backlogItemViewModel);
            }

            return backlogItemViewModels;
        }

        private string GetAddChildLinkCssClass(BacklogItemType type)
        {
            var visibleWorkItemType = configurationEngine.GetVisibleWorkItemType(type);

            // An item type that has no visible configuration is treated the same as one that
            // allows no links.
            return visibleWorkItemType == null || visibleWorkItemType.NoLinksAllowed ? "noLinksAllowed" : string.Empty;
        }

        private List<CustomFieldViewModel> GetCustomFields(IBacklogItem backlogItem)
        {
            // The configured card sections drive both which fields appear and their order; Index
            // records that position.
            var sections = configurationEngine.GetPlanningBoardCardSections(backlogItem.BacklogItemType);
            var customFields = new List<CustomFieldViewModel>(sections.Count);

            for (var i = 0; i < sections.Count; i++)
            {
                var section = sections[i];
                // Each section names its field by reference name, and the label is formatted from
                // that field's display name.
                var field = backlogItem.Fields[section.ReferenceName];
                var editable = configurationEngine.IsFieldEditable(field);
                var customField = new CustomFieldViewModel
                                      {
                                          Index = i,
                                          Label = section.FormatLabel(field.Name),
                                          Value = field.FormatValue(),
                                          Units = section.Unit,
                                          HelpText = field.HelpText,
                                          UseSections = editable,
                                          EditableCssClass = editable ? "editable" : string.Empty,
                                          ReferenceName = field.ReferenceName,
                                          DecimalPrecision = configurationEngine.DecimalPrecision(field)
                                      };
                customFields.Add(customField);
            }

            return customFields;
        }

        /// <summary>
        /// Per-call snapshot of selection and view settings, with small id-to-name caches for
        /// iterations and areas. It is built by InitializeBuild and discarded when the call
        /// returns.
        /// </summary>
        private class BuilderContext
        {
            private readonly IBacklogRepository backlogRepository;
            private readonly IAreaRepository areaRepository;
            /// <summary>
            /// Only successful lookups are cached. An id the repository cannot find is looked up
            /// again on each request and gives an empty name.
            /// </summary>
            private readonly IDictionary<int, string> areas = new Dictionary<int, string>();
            private readonly IDictionary<int, string> backlogs = new Dictionary<int, string>();

            public BuilderContext(IBacklogRepository backlogRepository, IAreaRepository areaRepository)
            {
                this.backlogRepository = backlogRepository;
                this.areaRepository = areaRepository;
            }

            public int SelectedIterationId { get; set; }
            public BoardType CurrentBoardType { get; set; }
            public IProject CurrentProject { get; set; }
            public int SelectedAreaId { get; set; }
            public Node.TreeType SelectedNodeType { get; set; }
            public bool DisplayFeatureLinks { get; set; }
            public ParentsView ProductBacklogParentsView { get; set; }
            public List<string> ChildItemTemplates { get; set; }

            public string GetBacklogName(Int32 iterationId)
            {
                // Off the planning board, items in the selected iteration show no backlog name; on
                // the planning board, the name is always resolved.
                if (CurrentBoardType != BoardType.Planning && iterationId == SelectedIterationId) return string.Empty;
                if (backlogs.ContainsKey(iterationId)) return backlogs[iterationId];

                var backlog = backlogRepository.FindById(CurrentProject, iterationId);
                if (backlog == null) return string.Empty;

                backlogs[iterationId] = backlog.Name;
                return backlog.Name;
            }

            public string GetAreaName(Int32 areaId)
            {
                // Unlike the backlog name, the area name is blanked for the selected area on every
                // board type.
                if (areaId == SelectedAreaId) return string.Empty;
                if (areas.ContainsKey(areaId)) return areas[areaId];

                var area = areaRepository.FindById(CurrentProject.Id, areaId);
                if (area == null) return string.Empty;

                areas[areaId] = area.Name;
                return area.Name;
            }

            public ParentState GetParentState(IBacklogItem backlogItem)
            {
                // Expanded or collapsed state comes from the parents view captured when the
                // context was built.
                return ProductBacklogParentsView.GetParentState(backlogItem);
            }
        }
    }
}
