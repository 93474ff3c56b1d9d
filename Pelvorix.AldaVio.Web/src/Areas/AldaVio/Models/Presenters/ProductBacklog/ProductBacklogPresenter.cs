/*
 * Assembles the product backlog page from injected presenters and repositories, all keyed off the
 * current project, iteration, area and view settings in the shared application context.
 * GetProductBacklogViewModel builds the page shell with an empty, single-page content section.
 * GetBacklogContentViewModel fills that section page by page: it writes a query context limiting
 * how many work items to fetch, asks the backlog item repository for items, then reads fetched and
 * total counts back from that context to compute paging. Side panel helpers search the area and
 * iteration trees depth-first to mark the current selection, and the remaining methods query
 * unfinished features and group backlog items under their parent features.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ProductBacklog;
using Pelvorix.AldaVio.Core.ProductBacklog.Templates;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.ProductManagement;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
    public class ProductBacklogPresenter : IProductBacklogPresenter
    {
        private readonly IApplicationContext applicationContext;
        private readonly IBacklogItemConfigurationPresenter backlogItemConfigurationPresenter;
        private readonly IUserSettingsPresenter userSettingsPresenter;
        private readonly IToolbarPresenter toolbarPresenter;
        private readonly ILicensingPresenter licensingPresenter;
        private readonly ISprintGoalPresenter sprintGoalPresenter;
        private readonly IBacklogRepository backlogRepository;
        private readonly IAreaRepository areaRepository;
        private readonly IAreaPresenter areaPresenter;
        private readonly IBacklogBoxPresenter backlogBoxPresenter;
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IBacklogItemPresenter backlogItemPresenter;
        private readonly IVisibleWorkItemTypePresenter visibleWorkItemTypePresenter;
        private readonly ITeamFieldPresenter teamFieldPresenter;
        private readonly FeatureQueryService featureQueryService;
        private readonly IFeatureService _featureService;
        private readonly BacklogItemTemplateRepository backlogItemTemplateRepository;
        private readonly IProjectConfigurationService projectConfigurations;
        /// <summary>
        /// Page number that requests every item. GetBacklogContentViewModel sets no query context
        /// for it, and PageCountSummary reports it as the page number with load more disabled.
        /// </summary>
        private const int AllPages = -1;

        public ProductBacklogPresenter(
            IBacklogItemConfigurationPresenter backlogItemConfigurationPresenter,
            IUserSettingsPresenter userSettingsPresenter,
            IToolbarPresenter toolbarPresenter,
            ILicensingPresenter licensingPresenter,
            ISprintGoalPresenter sprintGoalPresenter,
            IApplicationContext applicationContext,
            IBacklogRepository backlogRepository,
            IAreaRepository areaRepository,
            IAreaPresenter areaPresenter,
            IBacklogBoxPresenter backlogBoxPresenter,
            IBacklogItemRepository backlogItemRepository,
            IBacklogItemPresenter backlogItemPresenter,
            IVisibleWorkItemTypePresenter visibleWorkItemTypePresenter,
            ITeamFieldPresenter teamFieldPresenter,
            BacklogItemTemplateRepository backlogItemTemplateRepository,
            FeatureQueryService featureQueryService,
            IProjectConfigurationService projectConfigurations,
            IFeatureService featureService)
        {
            this.backlogItemConfigurationPresenter = backlogItemConfigurationPresenter;
            this.userSettingsPresenter = userSettingsPresenter;
            this.toolbarPresenter = toolbarPresenter;
            this.licensingPresenter = licensingPresenter;
            this.sprintGoalPresenter = sprintGoalPresenter;
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
            this.areaPresenter = areaPresenter;
            this.backlogBoxPresenter = backlogBoxPresenter;
            this.backlogItemRepository = backlogItemRepository;
            this.backlogItemPresenter = backlogItemPresenter;
            this.visibleWorkItemTypePresenter = visibleWorkItemTypePresenter;
            this.teamFieldPresenter = teamFieldPresenter;
            this.backlogItemTemplateRepository = backlogItemTemplateRepository;
            this.featureQueryService = featureQueryService;
            this.projectConfigurations = projectConfigurations;
            _featureService = featureService;
        }

        /// <summary>
        /// Loads the backlog for the context's current iteration and the current area only to feed
        /// the sprint goal model, then composes the other page parts. No backlog items are loaded
        /// here; the content section is the empty placeholder from GetEmptyBacklogContentViewModel.
        /// </summary>
        public ProductBacklogViewModel GetProductBacklogViewModel()
        {
            IProject currentProject = applicationContext.Project.CurrentProject;
            Backlog backlog = backlogRepository.GetBacklog(currentProject,
                applicationContext.Project.IterationId,
                true);

            Area area = areaRepository.FindById(currentProject.Id, applicationContext.Project.AreaId);

            BacklogContentViewModel emptyBacklogContentViewModel = GetEmptyBacklogContentViewModel();
            var productBacklogViewModel = new ProductBacklogViewModel
            {
                BacklogItemConfiguration = backlogItemConfigurationPresenter.GetBacklogItemConfiguration(),
                UserSettings = userSettingsPresenter.GetUserSettingsViewModel(),
                ToolbarViewModel = toolbarPresenter.GetToolbarViewModel(null),
                SidePanelViewModel = BuildSidePanelViewModel(),
                ProductBacklogView = applicationContext.UserSettings.ProductBacklogView,
                LicensingViewModel = licensingPresenter.GetLicensingViewModel("{EE89CD2B-DC53-4EBD-B006-189045590244}"),
                SprintGoalViewModel = sprintGoalPresenter.GetSprintGoalViewModel(
                    project: applicationContext.Project.CurrentProject,
                    backlog: backlog,
                    area: area),
                BacklogContentViewModel = emptyBacklogContentViewModel
            };

            return productBacklogViewModel;
        }

        /// <summary>
        /// Builds the navigation panel from the project's root iteration, all its iterations and
        /// all its areas. It then marks the current iteration and area, and the current team field
        /// when a team field configuration exists.
        /// </summary>
        private SidePanelViewModel BuildSidePanelViewModel()
        {
            IProject currentProject = applicationContext.Project.CurrentProject;
            Backlog rootIteration = backlogRepository.GetRootBacklog(currentProject);
            List<Backlog> iterations = backlogRepository.GetBacklogs(currentProject);
            IEnumerable<Area> areasInProject = areaRepository.FindAll(currentProject.Id);
            List<AreaViewModel> allAreas = areaPresenter.GetAreaViewModels(areasInProject).ToList();

            var viewModel = new SidePanelViewModel
            {
                RootArea = allAreas.First(),
                RootBacklog = backlogBoxPresenter.GetRootBacklogViewModel(rootIteration),
                Backlogs = backlogBoxPresenter.GetIterationsViewModels(iterations),
                Areas = allAreas.Skip(1),
                SelectedTab = applicationContext.View.SelectedTab == SidePanelTab.TeamField ? SidePanelTab.Backlog.ToString().ToLower() : applicationContext.View.SelectedTab.ToString().ToLower(),
                TeamFields = new List<TeamFieldViewModel>()
            };
            // Without a team field configuration the panel keeps the empty list, and
            // SelectedTeamField stays unset.
            if (applicationContext.Project.CurrentProject.TeamFieldConfiguration != null)
            {
                var teamFields = applicationContext.Project.CurrentProject.TeamFieldConfiguration.TeamFieldsValue;
                viewModel.TeamFields = teamFieldPresenter.GetTeamFieldsViewModels(teamFields);

                var currentTeamField = applicationContext.Project.TeamField;
                viewModel.SelectedTeamField = FindSelectedTeamField(currentTeamField, viewModel.TeamFields);
            }

            // Both lookups search the view models just built, not the domain objects, so the
            // selected instances are the ones already in the panel. Either result is null when the
            // current id is not in its tree.
            int currentIterationId = applicationContext.Project.CurrentBacklog.Id;
            viewModel.SelectedBacklog = FindSelectedBacklog(currentIterationId, viewModel.Backlogs);

            int currentAreaId = applicationContext.Project.CurrentArea.Id;
            viewModel.SelectedArea = FindSelectedArea(currentAreaId, viewModel.Areas);

            return viewModel;
        }

        /// <summary>
        /// Depth-first, pre-order search. A node is checked before its Iterations children, and the
        /// first match in that order wins. Returns null when no node at any depth has the id.
        /// </summary>
        private static BacklogBoxViewModel FindSelectedBacklog(int currentIterationId, IEnumerable<BacklogBoxViewModel> backlogBoxViewModels)
        {
            foreach (BacklogBoxViewModel backlogBox in backlogBoxViewModels)
            {
                if (backlogBox.Id == currentIterationId)
                    return backlogBox;

                BacklogBoxViewModel selectedIteration = FindSelectedBacklog(currentIterationId, backlogBox.Iterations);
                if (selectedIteration != null)
                    return selectedIteration;
            }

            return null;
        }

        /// <summary>
        /// Uses the same pre-order recursion as FindSelectedBacklog, descending through each area's
        /// Areas. Returns null when the id is not in the tree.
        /// </summary>
        private static AreaViewModel FindSelectedArea(int currentAreaId, IEnumerable<AreaViewModel> areas)
        {
            foreach (AreaViewModel area in areas)
            {
                if (area.Id == currentAreaId)
                    return area;

                AreaViewModel selectedArea = FindSelectedArea(currentAreaId, area.Areas);
                if (selectedArea != null)
                    return selectedArea;
            }

            return null;
        }

        /// <summary>
        /// Scans the team fields in a single flat pass. String == is an ordinal, case-sensitive
        /// comparison, so "Team A" does not match "team a". Returns null when nothing matches.
        /// </summary>
        private static TeamFieldViewModel FindSelectedTeamField(string currentTeamField, IEnumerable<TeamFieldViewModel> teamFields)
        {
            foreach (TeamFieldViewModel teamField in teamFields)
            {
                if (teamField.Value == currentTeamField)
                    return teamField;
            }

            return null;
        }

        /// <summary>
        /// Placeholder shown before any item is fetched: page 1 of 1, zero items and load more
        /// disabled. It carries the same splitter, visible type and quick-add settings and the
        /// alphabetically sorted template names that GetBacklogContentViewModel produces, but it
        /// leaves IsFeatureConfigured at its default.
        /// </summary>
        private BacklogContentViewModel GetEmptyBacklogContentViewModel()
        {
            var pageCountSummary = new BacklogContentViewModel.PageCountSummary
                                       {
                                           PageNumber = 1,
                                           NumberOfWorkItems = 0,
                                           TotalNumberOfWorkItems = 0,
                                           TotalPageCount = 1,
                                           DisableLoadMore = true
                                       };

            var backlogContentViewModel = new BacklogContentViewModel
            {
                SplitterState = applicationContext.View.QuickAddVisibleState,
                SplitterSize = applicationContext.View.ProductBacklogSplitterSize,
                VisibleWorkItemTypes = visibleWorkItemTypePresenter.GetVisibleWorkItemTypeViewModels().ToList(),
                SelectedChildWorkItemType = applicationContext.View.QuickAddChildWorkItemType,
                BacklogItemViewModels = new List<BacklogItemViewModel>(),
                PageCount = pageCountSummary,
                ChildItemTemplates = backlogItemTemplateRepository.Get(applicationContext.Project.CurrentProject.Name)
                                                                  .Select(x => x.Name)
                                                                  .OrderBy(x => x)
                                                                  .ToList()
            };

            return backlogContentViewModel;
        }

        /// <summary>
        /// The page size comes from the project's planning board configuration. A non-negative page
        /// asks for page * pageSize items, a cumulative count covering every page up to this one:
        /// page 3 with size 50 requests 150 items, and page 0 requests 0. A negative page sets no
        /// query context here, so any context already assigned stays in place.
        /// </summary>
        public BacklogContentViewModel GetBacklogContentViewModel(FeatureCollection features, int page)
        {
            int pageSize = applicationContext.Project.CurrentProject.AldaVioConfiguration.PlanningBoard.PageSize;
            if (page >= 0)
            {
                int numberOfElementsToLoad = CalculateMaxNumberOfElementsToLoad(page, pageSize);
                applicationContext.QueryContext = new WorkItemQueryContext { NumberOfWorkItemsToGet = numberOfElementsToLoad };
            }

            // The counts below are read from the query context after this call, so the context has
            // to be assigned before it.
            BacklogItems backlogItemsUnderBacklog = backlogItemRepository.GetBacklogItemsUnderBacklog();
            List<BacklogItemViewModel> itemViewModels = backlogItemPresenter.GetBacklogItemViewModels(backlogItemsUnderBacklog, features);

            // With no query context, both counts fall back to the number of items returned. The
            // summary then reports everything as loaded and disables load more.
            int numberOfWorkItemsFound = applicationContext.QueryContext == null
                                             ? backlogItemsUnderBacklog.Count
                                             : applicationContext.QueryContext.NumberOfWorkItemsFetched;
            int totalNumberOfWorkItems = applicationContext.QueryContext == null
                                             ? backlogItemsUnderBacklog.Count
                                             : applicationContext.QueryContext.TotalNumberOfWorkItems;

            BacklogContentViewModel.PageCountSummary pageCountSummary = PageCountSummary(page, pageSize, numberOfWorkItemsFound, totalNumberOfWorkItems);

            // The project configuration is looked up by the project's Guid here, while the feature
            // query methods look it up by name.
            var projectConfiguration = projectConfigurations.GetProjectConfiguration(applicationContext.Project.CurrentProject.Guid, "");
            var isFeatureConfigured = projectConfiguration.IsFeatureWorkItemTypeConfigured();
            var backlogContentViewModel = new BacklogContentViewModel
            {
                IsFeatureConfigured = isFeatureConfigured,
                SplitterState = applicationContext.View.QuickAddVisibleState,
                SplitterSize = applicationContext.View.ProductBacklogSplitterSize,
                VisibleWorkItemTypes = visibleWorkItemTypePresenter.GetVisibleWorkItemTypeViewModels().ToList(),
                SelectedChildWorkItemType = applicationContext.View.QuickAddChildWorkItemType,
                BacklogItemViewModels = itemViewModels,
                PageCount = pageCountSummary,
                ChildItemTemplates = backlogItemTemplateRepository.Get(applicationContext.Project.CurrentProject.Name)
                                                                  .Select(x => x.Name)
                                                                  .OrderBy(x => x)
                                                                  .ToList()
            };

            return backlogContentViewModel;
        }

        /// <summary>
        /// Returns the unfinished features for the whole project, using the project configuration
        /// looked up by name.
        /// </summary>
        public IEnumerable<WorkItem> GetFeaturesNotDone()
        {
            var currentProject = applicationContext.Project.CurrentProject;
            var configuration = projectConfigurations.GetProjectConfiguration(currentProject.Name, "");
            return featureQueryService.GetAllFeaturesNotDone(configuration);
        }

        /// <summary>
        /// Same as GetFeaturesNotDone, but restricted to the given area id; the project's Guid is
        /// passed along with it.
        /// </summary>
        public IEnumerable<WorkItem> GetFeaturesByAreaNotDone(int areaId)
        {
            var currentProject = applicationContext.Project.CurrentProject;
            var configuration = projectConfigurations.GetProjectConfiguration(currentProject.Name, "");
            return featureQueryService.GetAllFeaturesByAreaNotDone(configuration, areaId, currentProject.Guid);
        }

        /// <summary>
        /// Derives the paging figures with decimal division, so ceiling and floor act on exact
        /// fractions. With pageSize 50, 120 items found and 230 in total, TotalPageCount is
        /// ceiling(4.6) = 5 and PageNumber is floor(2.4) = 2. Load more stays enabled because 120
        /// differs from 230. If fewer items than one page are found, the page is still reported as
        /// 1. A pageSize of 0 throws DivideByZeroException.
        /// </summary>
        public static BacklogContentViewModel.PageCountSummary PageCountSummary(int requestedPageNumber,
                                                                                 int pageSize,
                                                                                 int numberOfElements,
                                                                                 int totalNumberOfElements)
        {
            var totalPageCount = (int)decimal.Ceiling(totalNumberOfElements / (decimal)pageSize);
            var foundPageNumber = (int)decimal.Floor(numberOfElements / (decimal)pageSize);

            var pageCountSummary = new BacklogContentViewModel.PageCountSummary
            {
                PageNumber = foundPageNumber > 0 ? foundPageNumber : 1,
                TotalPageCount = totalPageCount,
                TotalNumberOfWorkItems = totalNumberOfElements,
                NumberOfWorkItems = numberOfElements,
                DisableLoadMore = totalNumberOfElements == numberOfElements
            };

            // Requesting AllPages overrides the derived figures: the page number becomes -1, the
            // item count becomes the total, and load more is disabled whatever counts were passed
            // in.
            if (requestedPageNumber == AllPages)
            {
                pageCountSummary.PageNumber = AllPages;
                pageCountSummary.NumberOfWorkItems = totalNumberOfElements;
                pageCountSummary.DisableLoadMore = true;
            }

            return pageCountSummary;
        }

        /// <summary>
        /// Converts a page number into the cumulative number of items to fetch; a negative page
        /// means no limit, int.MaxValue.
        /// </summary>
        private static int CalculateMaxNumberOfElementsToLoad(int page, int pageSize)
        {
            if (page >= 0)
                return page * pageSize;

            return int.MaxValue;
        }

        /// <summary>
        /// Links backlog items to their parent features. Ids are deduplicated first, and an empty
        /// id list or a null result from the feature service yields an empty list. Example: ids 4,
        /// 4, 7 and 9, where 4 and 7 have parent feature 100 and 9 has none, produce one link for
        /// feature 100 holding items 4 and 7.
        /// </summary>
        public IEnumerable<BacklogItemsFeatureLink> GetBacklogItemsFeatureLinks(IEnumerable<int> backlogItemIds)
        {
            backlogItemIds = backlogItemIds.Distinct().ToList();
            if (!backlogItemIds.Any())
                return new List<BacklogItemsFeatureLink>();

            // The search is scoped by the context's root iteration and root area ids.
            var features = _featureService.FindFeaturesFor(
                currentRootIterationId: applicationContext.Project.RootBacklog.Id,
                currentRootAreaId: applicationContext.Project.RootArea.Id,
                backlogItemIds: backlogItemIds);

            if (features == null)
                return new List<BacklogItemsFeatureLink>();

            // Each id is paired with features.GetParent(id), and ids whose parent is null are
            // dropped. The feature's Id and Title are copied into anonymous objects so the
            // Distinct below can compare them by value.
            var matchingList = backlogItemIds.Select(id => new {id = id, feature = features.GetParent(id)})
                                             .Where(x => x.feature != null)
                                             .Select(x => new {BacklogItemId = x.id, Feature = new {Id = x.feature.Id, Title = x.feature.Title}})
                                             .ToList();
            // Anonymous types compare by all their properties, so Distinct keeps one entry per Id
            // and Title pair. BacklogItemIds stays a deferred query over the already materialized
            // matchingList and is evaluated only when the consumer enumerates it.
            var result = matchingList
                .Select(x => x.Feature)
                .Distinct()
                .Select(feature => new BacklogItemsFeatureLink
                {
                    FeatureTitle = feature.Title,
                    FeatureId = feature.Id,
                    BacklogItemIds = matchingList.Where(x => x.Feature.Id == feature.Id)
                                                 .Select(x => x.BacklogItemId)
                                                 .Distinct()
                })
                .ToList();

            return result;
        }
    }
}
