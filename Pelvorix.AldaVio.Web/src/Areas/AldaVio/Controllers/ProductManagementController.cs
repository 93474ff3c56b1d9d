/*
 * Serves the product management page for a team and the partial templates its client-side code
 * loads. Index renders a small not-configured view unless the admin service reports the project as
 * configured. Otherwise BuildViewModel gathers everything into one ViewModel: project and card
 * configuration, the feature board and its transitions, sorting choices, team iterations and
 * areas, user settings and license warnings. RoadmapFeatureId ties the license check on Index to
 * the warning lookup, and TrimController builds the base API address the client appends its action
 * names to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.ConfigurableBoards;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.FeatureBoard;
using Pelvorix.AldaVio.Core.ProductManagement;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class ProductManagementController : AldaVioAgileController
    {
        /// <summary>
        /// This key is used twice: by the ValidateLicense attribute on Index and by
        /// BuildWarningModel to find a licensing message. It has to stay a constant because
        /// attribute arguments must be compile-time constants.
        /// </summary>
        private const string RoadmapFeatureId = "{86EBDF28-D8DF-4EDE-928C-F23BFC0A8065}";

        private readonly IProjectConfigurationService _projectConfigurations;
        private readonly IProductManagementAdminService _productManagementAdminService;
        private readonly IProjectDao _projectDao;
        private readonly ILicensingService _licensingService;
        private readonly Core.ProductManagement.Settings _settings;
        private readonly IConfigurableBoardFactory _configurableBoardFactory;
        private readonly IBoardAdminService _boardAdminService;
        private readonly IWorkItemDefinitionService _workItemDefinitionService;

        /// <summary>
        /// Scopes the iteration and area lookups in BuildViewModel to the current team.
        /// </summary>
        protected Guid CurrentTeamId => Team.Id;

        public ProductManagementController(
            IApplicationContextInitializer applicationContextInitializer,
            IProjectConfigurationService projectConfigurations,
            Core.ProductManagement.Settings settings,
            ILicensingService licensingService,
            IProductManagementAdminService productManagementAdminService,
            IProjectDao projectDao,
            IConfigurableBoardFactory configurableBoardFactory,
            IBoardAdminService boardAdminService, 
            IWorkItemDefinitionService workItemDefinitionService
        )
            : base(applicationContextInitializer)
        {
            _projectConfigurations = projectConfigurations;
            _settings = settings;
            _licensingService = licensingService;
            _productManagementAdminService = productManagementAdminService;
            _projectDao = projectDao;
            _configurableBoardFactory = configurableBoardFactory;
            _boardAdminService = boardAdminService;
            _workItemDefinitionService = workItemDefinitionService;
        }

        /// <summary>
        /// The board type this controller reports to its base controller.
        /// </summary>
        protected override Domain.Models.Context.BoardType BoardType => Domain.Models.Context.BoardType.Relationship;

        [HttpGet]
        [ValidateLicense(RoadmapFeatureId)]
        [ValidateConfiguration]
        public ActionResult Index()
        {
            // The check uses the project name. When it fails, the view gets a minimal model, and
            // none of the service calls in BuildViewModel run.
            if (!_productManagementAdminService.IsConfigured(TfsWebContext.Project.Name))
                return View("NotConfigured", BuildViewModelNotConfigured());
            return View(BuildViewModel());
        }

        public ActionResult InitiativeListTemplate()
        {
            // The template receives the four statistics flags, so the partial can decide which
            // statistics to load. FeatureTemplate passes the same model.
            var initiativeConfig = GetInitiativeConfiguration();
            return PartialView(initiativeConfig);
        }

        public ActionResult FeatureManagementTemplate()
        {
            return PartialView();
        }

        public ActionResult FeatureRoadmap()
        {
            return PartialView();
        }

        public ActionResult InitiativeRoadmap()
        {
            return PartialView();
        }

        public ActionResult FeaturesTemplate()
        {
            return PartialView();
        }

        public ActionResult FeatureTemplate()
        {
            var initiativeConfig = GetInitiativeConfiguration();
            return PartialView(initiativeConfig);
        }

        public ActionResult ChildrenTemplate()
        {
            return PartialView();
        }

        public ActionResult ChildTemplate()
        {
            return PartialView();
        }

        public ActionResult RoadmapNotConfigured()
        {
            return PartialView();
        }

        public ActionResult FeatureBoard()
        {
            return PartialView();
        }

        public ActionResult FeatureBoardNotConfigured()
        {
            return PartialView();
        }

        private ViewModelNotConfigured BuildViewModelNotConfigured()
        {
            // The flag is always true here. The other inherited ViewModel properties stay null.
            var viewModel = new ViewModelNotConfigured
            {
                IsTfs2017u1AndLater = true
            };
            return viewModel;
        }

        private ViewModel BuildViewModel()
        {
            var projectId = ApplicationContext.Project.CurrentProject.Guid;
            var projectConfiguration = _projectConfigurations.GetProjectConfiguration(projectId, "");
            var projectCardConfigurations = _projectConfigurations.GetProjectCardConfigurations(projectId, "");

            // Feature board
            var featureBoard = _configurableBoardFactory.Get(ProductManagementBoardIds.FeatureBoardId, projectConfiguration);
            // True only for the NotConfigured status. Further down it becomes disableDragAndDrop
            // on the feature board model.
            var unconfiguredFields = _boardAdminService.IsConfigured(projectConfiguration, featureBoard) ==
                                     BoardAdminConfigurationStatus.NotConfigured;

            // Determine state to state transitions for allowed column drop.
            var stateTransitions = featureBoard.GetColumnTransitions();

            // Check card configuration for Feature card.
            var featureCardConfig = featureBoard.GetBoardConfiguration().Cards.FirstOrDefault(x => x.CardType == projectConfiguration.FeatureWorkItemType);
            if (featureCardConfig != null)
            {
                // Start and end dates are hidden on the feature card when the project
                // configuration maps no field for them, so the card never shows a date it cannot
                // read.
                if (string.IsNullOrEmpty(projectConfiguration.FeatureStartDateField))
                    featureCardConfig.Options.ShowStartDate = false;
                if (string.IsNullOrEmpty(projectConfiguration.FeatureEndDateField))
                    featureCardConfig.Options.ShowEndDate = false;
            }

            // Normalizes every card colour to the #RRGGBB form. ColorTranslator.FromHtml accepts
            // named and hex colours, so "red" becomes "#FF0000". Any string it rejects falls back
            // to Color.Gray, which gives "#808080". Alpha is dropped.
            foreach (var projectCardConfiguration in projectCardConfigurations)
            {
                var config = projectCardConfiguration.Value;
                var colorString = config.Color;
                Color color;
                try
                {
                    color = ColorTranslator.FromHtml(colorString);
                }
                catch
                {
                    // Fallback for invalid color strings.
                    color = Color.Gray;
                }
                // X2 writes each channel as two uppercase hex digits. For example, R=255, G=0,
                // B=128 gives "#FF0080".
                config.Color = $@"#{color.R:X2}{color.G:X2}{color.B:X2}";
            }
            // Priority, descending, is passed as the default sort to GetSortOptions.
            var currentSortingOptions = _settings.GetSortOptions(new SortingOptions {SortField = "priority", SortOrder = "down"});
            // These entries share one anonymous type. The business-value fallback for
            // UserSettings.sortField compiles with ?? only because it has the same property names,
            // order and types. It is also the result whenever the saved sort field matches none of
            // these four values.
            var sortingOptions = new[]
            {
                new {text = Resources.Effort, value = "effort", description = Resources.SortByEffortDescription},
                new {text = Resources.BusinessValue, value = "value", description = Resources.SortByBusinessValueDescription},
                new {text = Resources.Priority, value = "priority", description = Resources.SortByPriorityDescription},
                new {text = Resources.Schedule, value = "schedule", description = Resources.SortByScheduleDescription}
            };

            // Strips the last path segment so the client can append its own action names. For
            // example "/tfs/Proj/_aldavio/Initiative" becomes "/tfs/Proj/_aldavio".
            var api = Url.Action("Index", "Initiative").TrimController();
            
            // ToList runs each query once. Iterations and areas are used twice: as selection trees
            // in WorkItemConfigurations and as plain lists in FeatureBoardModel.
            var iterations = _projectDao.GetTeamIterations(projectId, CurrentTeamId, false).ToList();
            var areas = _projectDao.GetTeamAreas(projectId, CurrentTeamId, false).ToList();

            // Each section is an anonymous object held in an object-typed property, so its shape
            // is set only here. The base API URL is repeated in three places, and the title in
            // two.
            var model = new ViewModel
            {
                BaseApiUrl = api,
                ProjectConfigurations = new
                {
                    title = string.Format(Resources.ProductManagementTitle, projectConfiguration.ProjectName),
                },
                WorkItemConfigurations = new
                {
                    all = projectCardConfigurations,
                    children = WorkItemDisplayConfiguration.BuildDisplayList(
                        (IEnumerable<string>) projectConfiguration.FeatureChildWorkItems, projectCardConfigurations),
                    baseApiUrl = api,
                    initiativeWorkItemType = projectConfiguration.InitiativeWorkItemType,
                    featureWorkItemType = projectConfiguration.FeatureWorkItemType,
                    sortingOptions,
                    multipleLevelsEnabled = _productManagementAdminService.IsThreeLevelConfiguration(projectId),
                    showStatisticsOnTopLevel = _productManagementAdminService.ShowStatisticsOnTopLevel(projectId),
                    loadOverallStatistics = _productManagementAdminService.ShowOverallStatisticsOnTopLevel(projectId),
                    loadEffortStatistics = _productManagementAdminService.ShowEffortStatistics(projectId),
                    loadBusinessValueStatistics = _productManagementAdminService.ShowBusinessValueStatistics(projectId),
                    featureStates = GetFeatureStates(projectConfiguration),
                    initiativeStatuses = GetInitiativeStatus(projectConfiguration),
                    iterationPaths = iterations.ToSelectionTree(),
                    areaPaths = areas.ToSelectionTree(),
                    availableOptions = new AvailableOptions(projectConfiguration)
                },
                UserSettings = new
                {
                    sortField = sortingOptions.SingleOrDefault(x => x.value == currentSortingOptions.SortField) ?? new {text = Resources.BusinessValue, value = "value", description=Resources.SortByBusinessValueDescription},
                    sortOrder = currentSortingOptions.SortOrder,
                    childFilterOptions = _settings.GetChildFilters(),
                    featureFilterOptions = _settings.GetFeatureFilters(),
                    initiativeFilterOptions = _settings.GetInitiativeFilters(),
                    lastCreatedWorkItemType = _settings.GetLastCreatedChildType(),
                    boardSettings = _settings.GetFeatureBoardSettings()
                },
                Warnings = BuildWarningModel(),
                FeatureBoardModel = new
                {
                    baseApiUrl = api,
                    title = string.Format(Resources.ProductManagementTitle, projectConfiguration.ProjectName),
                    boardConfiguration = featureBoard.GetBoardConfiguration(),
                    iterations,
                    areas,
                    initiativeWorkItemType = projectConfiguration.InitiativeWorkItemType,
                    featureWorkItemType = projectConfiguration.FeatureWorkItemType,
                    cardTypes = projectCardConfigurations.Select(x => x.Value).ToList(),
                    stateTransitions = stateTransitions.ToDictionary(x => x.Key, x => x.Value.ToLookUp()),
                    disableDragAndDrop = unconfiguredFields
                }
            };

            return model;
        }

        /// <summary>
        /// Builds the same four statistics flags that BuildViewModel puts into
        /// WorkItemConfigurations, so both places must change together.
        /// </summary>
        private InitiativeConfiguration GetInitiativeConfiguration()
        {
            var projectId = ApplicationContext.Project.CurrentProject.Guid;
            var initiativeConfig = new InitiativeConfiguration
            {
                LoadStatistics = _productManagementAdminService.ShowStatisticsOnTopLevel(projectId),
                LoadOverallStatistics = _productManagementAdminService.ShowOverallStatisticsOnTopLevel(projectId),
                LoadEffortStatistics = _productManagementAdminService.ShowEffortStatistics(projectId),
                LoadBusinessValueStatistics = _productManagementAdminService.ShowBusinessValueStatistics(projectId)
            };

            return initiativeConfig;
        }

        /// <summary>
        /// Returns the states the project configuration allows for the feature work item type.
        /// </summary>
        private IEnumerable<string> GetFeatureStates(ProjectConfiguration projectConfig)
        {
            var typeDefinition = _workItemDefinitionService.GetTypeDefinition(projectConfig.ProjectName,
                projectConfig.FeatureWorkItemType);
            return typeDefinition.GetAllowedStates(projectConfig);
        }

        private IEnumerable<string> GetInitiativeStatus(ProjectConfiguration projectConfig)
        {
            // When no initiative work item type is configured, an empty list is returned and no
            // type definition is fetched.
            if (string.IsNullOrEmpty(projectConfig.InitiativeWorkItemType))
                return new List<string>();

            var workItemType = _workItemDefinitionService.GetTypeDefinition(projectConfig.ProjectName,
                projectConfig.InitiativeWorkItemType);
            return workItemType.GetAllowedStates(projectConfig);
        }

        private List<string> BuildWarningModel()
        {
            var warnings = new List<string>();
            // ContainsKey guards the indexer, and empty messages are skipped, so the list has
            // either no entries or one license warning.
            if (_licensingService.Messages.ContainsKey(RoadmapFeatureId))
            {
                var licenseWarningMessage = _licensingService.Messages[RoadmapFeatureId];

                if (licenseWarningMessage.IsNotEmpty())
                    warnings.Add(licenseWarningMessage);
            }

            return warnings;
        }

        /// <summary>
        /// Container for the data sent to the page. Most sections are anonymous objects built in
        /// BuildViewModel.
        /// </summary>
        public class ViewModel
        {
            public string BaseApiUrl { get; set; }
            public object ProjectConfigurations { get; set; }
            public object WorkItemConfigurations { get; set; }
            public object UserSettings { get; set; }
            public List<string> Warnings { get; set; }
            public object FeatureBoardModel { get; set; }
        }

        /// <summary>
        /// Derives from ViewModel so the not-configured view can share its model type. Only the
        /// flag is set.
        /// </summary>
        public class ViewModelNotConfigured : ViewModel
        {
            public bool IsTfs2017u1AndLater { get; set; }
        }
    }

    /// <summary>
    /// String helper used to build the base API URL for the page.
    /// </summary>
    public static class UrlTrimExtension
    {
        /// <summary>
        /// Drops the last '/'-separated segment. "/a/b/" splits into "", "a", "b", "" and returns
        /// "/a/b". "/x" returns "". A string without '/' gives one part and comes back unchanged. A
        /// null url throws at Split.
        /// </summary>
        public static string TrimController(this string url)
        {
            var parts = url.Split('/').ToList();
            var lengthToTrim = parts.Count - 1;

            if (lengthToTrim > 0)
            {
                return string.Join("/", parts.GetRange(0, lengthToTrim));
            }

            return url;
        }
    }
}
