/*
 * Serves the project-level configuration pages: the tabbed index built from the available
 * configurations, the fast-track board editor, iteration details, user and project settings, and
 * the sunset-graph bounds. Read actions gather data from repositories, the configuration engine
 * and the licensing service, hand it to a presenter and render a named view. Post actions write
 * through the service, the repository or the settings, then either redirect to Index or return an
 * empty response. The CustomizeBoards license check runs again on each request and decides whether
 * fast track is enabled in the index model. Fast-track edits arrive as one JSON string that is
 * deserialized and mapped to a FastTrackBoard before saving.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using System;
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.InputModels;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Newtonsoft.Json;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project)]
    [OutputCache(CacheProfile = "NoCache")]
    public class ConfigurationController : AldaVioAgileController 
    {
        /// <summary>
        /// This injected context is used by the settings, sunset-graph and iteration-details
        /// actions, while Index and IndexWithTab read the project through the ApplicationContext
        /// member instead of this field.
        /// </summary>
        private readonly IApplicationContext applicationContext;
        private readonly IConfigurationService configurationService;
        private readonly IFastTrackBoardRepository fastTrackBoardRepository;
        private readonly IFastTrackConfigurationPresenter fastTrackConfigurationPresenter;
        private readonly IConfigurationEngine configurationEngine;
        private readonly ILicensingService licensingService;
        private readonly ILicensingPresenter licensingPresenter;
        private readonly IBacklogRepository backlogRepository;
        private readonly IIterationDetailsConfigurationPresenter iterationDetailsConfigurationPresenter;
        private readonly ISettingsConfigurationPresenter settingsConfigurationPresenter;
        private readonly IWorkItemDefinitionService _workItemDefinitionService;

        /// <summary>
        /// Reports the project-level board type to the base controller.
        /// </summary>
        protected override BoardType BoardType
        {
            get { return BoardType.ProjectLevel; }
        }

        /// <summary>
        /// All dependencies arrive by constructor injection; only the initializer goes to the base
        /// constructor, and the rest are kept in fields.
        /// </summary>
        public ConfigurationController(IApplicationContextInitializer applicationContextInitializer, IApplicationContext applicationContext, IConfigurationService configurationService, IFastTrackConfigurationPresenter fastTrackConfigurationPresenter, IFastTrackBoardRepository fastTrackBoardRepository, IConfigurationEngine configurationEngine, ILicensingService licensingService, IBacklogRepository backlogRepository, IIterationDetailsConfigurationPresenter iterationDetailsConfigurationPresenter, ILicensingPresenter licensingPresenter,ISettingsConfigurationPresenter settingsConfigurationPresenter, IWorkItemDefinitionService workItemDefinitionService)
            : base(applicationContextInitializer)
        {
            this.applicationContext = applicationContext;
            this.configurationService = configurationService;
            this.fastTrackBoardRepository = fastTrackBoardRepository;
            this.configurationEngine = configurationEngine;
            this.licensingService = licensingService;
            this.fastTrackConfigurationPresenter = fastTrackConfigurationPresenter;
            this.backlogRepository = backlogRepository;
            this.iterationDetailsConfigurationPresenter = iterationDetailsConfigurationPresenter;
            this.licensingPresenter = licensingPresenter;
            this.settingsConfigurationPresenter = settingsConfigurationPresenter;
            _workItemDefinitionService = workItemDefinitionService;
        }

        [HttpGet]
        public ActionResult Index()
        {
            // Builds the same model as IndexWithTab with tab 0 selected, and uses the
            // CustomizeBoards license check to flag whether fast track is enabled.
            bool enabledFasttrack = licensingService.Validate(FeatureConstants.CustomizeBoards);
            var project = ApplicationContext.Project.CurrentProject;
            var licensingViewModel = licensingPresenter.GetLicensingViewModel(string.Empty);
            var viewModel = configurationService.AvailableConfigurations.ToConfigurationViewModel(project, 0, enabledFasttrack, licensingViewModel);
            return View((object) viewModel);
        }

        [HttpGet]
        public ActionResult IndexWithIterationDetailsSelected()
        {
            // Picks the tab index from the same CustomizeBoards check that IndexWithTab repeats: 2
            // when the check passes, 1 when it fails.
            if (licensingService.Validate(FeatureConstants.CustomizeBoards))
            {
                return IndexWithTab(2);
            }

            return IndexWithTab(1);
        }

        [HttpGet]
        public ActionResult IndexWithTab(int selectedTab)
        {
            bool enabledFasttrack = licensingService.Validate(FeatureConstants.CustomizeBoards);
            var project = ApplicationContext.Project.CurrentProject;
            var licensingViewModel = licensingPresenter.GetLicensingViewModel(string.Empty);
            // selectedTab is passed unchecked to the view-model builder, and the Index view is
            // named explicitly because this action's name differs from the view's.
            var viewModel = configurationService.AvailableConfigurations.ToConfigurationViewModel(project, selectedTab, enabledFasttrack, licensingViewModel);
            return View("Index", (object)viewModel);
        }

        [HttpPost]
        public ActionResult Apply(string configurationFile)
        {
            // After the chosen configuration file is applied, the browser is redirected to Index,
            // so reloading the result page issues a GET rather than posting again.
            configurationService.ApplyConfigurationToProject(configurationFile);
            return RedirectToAction("Index");
        }

        [HttpPost]
        public ActionResult RefreshConfiguration()
        {
            // The refresh runs before both cache clears, so the configuration engine's cache and
            // the work item definition cache are emptied only after the new configuration is in
            // place.
            configurationService.RefreshConfiguration();
            configurationEngine.ClearCache();
            //cleanup workItemDefinitionCache
            _workItemDefinitionService.ClearCache();
            return RedirectToAction("Index");
        }

        [HttpGet]
        public ActionResult GetFastTrackConfiguration()
        {
            // Lists every stored board together with the workflow states grouped by type; no board
            // id is given, so the choice of selected board is left to the presenter.
            var fastTrackBoards = fastTrackBoardRepository.FindAll();
            var stateTypes = configurationEngine.GetWorkflowStatesByType();
            var viewModel = fastTrackConfigurationPresenter.GetFastTrackConfiguration(fastTrackBoards, stateTypes);
            return View("FastTrack", (object)viewModel);
        }

        [HttpGet]
        public ActionResult LoadFastTrackBoard(string boardId)
        {
            var fastTrackBoards = fastTrackBoardRepository.FindAll();
            var stateTypes = configurationEngine.GetWorkflowStatesByType();
            // Uses the same data as GetFastTrackConfiguration, but passes boardId so the presenter
            // can select that board.
            var viewModel = fastTrackConfigurationPresenter.GetFastTrackConfiguration(fastTrackBoards, stateTypes, boardId);
            return View("FastTrack", (object)viewModel);
        }

        [HttpGet]
        public ActionResult CreateFastTrackBoard()
        {
            // The list is read before the new board is created and saved, then the board is
            // appended in memory, so the model includes it without a second FindAll and selects it
            // by its Id.
            var fastTrackBoards = fastTrackBoardRepository.FindAll();
            var fastTrackBoard = fastTrackBoardRepository.Create();
            fastTrackBoardRepository.Save(fastTrackBoard);
            fastTrackBoards.Add(fastTrackBoard);
            var stateTypes = configurationEngine.GetWorkflowStatesByType();
            var viewModel = fastTrackConfigurationPresenter.GetFastTrackConfiguration(fastTrackBoards, stateTypes, fastTrackBoard.Id);
            return View("FastTrack", (object)viewModel);
        }

        [HttpGet]
        public ActionResult AddNewFastTrackColumn(int currentMaxIndex)
        {
            var stateTypes = configurationEngine.GetWorkflowStatesByType();
            FastTrackColumnConfigurationViewModel viewModel;
            try
            {
                // A new empty column is handed to the presenter together with the client-supplied
                // currentMaxIndex and the workflow states.
                viewModel = fastTrackConfigurationPresenter.GetFastTrackColumnConfigurationViewModel(new FastTrackColumn(), currentMaxIndex, stateTypes);
            }
            catch (AdministratorPrivilegesRequiredException e)
            {
                // Logged and rethrown as AldaVioException, carrying the same message, so the
                // request fails with a domain error.
                LogException(e);
                throw new AldaVioException(e.Message);
            }
            return View("FastTrackColumn", (object)viewModel);
        }

        [HttpPost]
        public ActionResult SaveFastTrackConfiguration(string fastTrackInput)
        {
            var jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // The whole board arrives as one JSON string, is deserialized into FastTrackInput,
            // mapped to a domain board and saved; an empty response is returned, so nothing is
            // rendered.
            var parameters = jsSerializer.Deserialize<FastTrackInput>(fastTrackInput);
            var fastTrackBoard = MapFastTrackColumns(parameters);
            fastTrackBoardRepository.Save(fastTrackBoard);
            return new EmptyResult();
        }
        
        [HttpPost]
        public ActionResult DeleteFastTrackBoard(string boardId)
        {
            // The delete runs before FindAll, so the rebuilt list no longer contains the removed
            // board; no id is passed, which leaves the selection to the presenter.
            fastTrackBoardRepository.Delete(boardId);

            var fastTrackBoards = fastTrackBoardRepository.FindAll();
            var stateTypes = configurationEngine.GetWorkflowStatesByType();
            var viewModel = fastTrackConfigurationPresenter.GetFastTrackConfiguration(fastTrackBoards, stateTypes);

            return View("FastTrack", (object)viewModel);
        }

        [HttpGet]
        public ActionResult GetIterationDetailsConfiguration()
        {
            var iterationDetailsConfigurationViewModel = GetIterationDetailsConfigurationViewModel();
            return View("IterationDetailsConfiguration", (object)iterationDetailsConfigurationViewModel);
        }
        [HttpGet]
        public ActionResult GetIterationsBudgets()
        {
            var iterationDetailsConfigurationViewModel = GetIterationDetailsConfigurationViewModel();
            // Builds the full iteration details model but renders only its
            // IterationDetailsViewModels collection with the IterationDetails view.
            return View("IterationDetails", (object)iterationDetailsConfigurationViewModel.IterationDetailsViewModels);
        }

        [HttpGet]
        public ActionResult SettingsConfiguration()
        {
            var settingsConfigurationViewModel = settingsConfigurationPresenter.GetSettingsConfigurationViewModel();
            return View((object)settingsConfigurationViewModel);
        }

        [HttpPost]
        public ActionResult SaveRetainSelectionAcrossBoardsSetting(bool retainSelectionAcrossBoards)
        {
            // Assigns the flag on the user settings of the injected context and returns an empty
            // response.
            applicationContext.UserSettings.RetainSelectionAcrossBoards = retainSelectionAcrossBoards;
            return new EmptyResult();
        }
        
        [HttpGet]
        public ActionResult GetSunsetGraphImportanceEditor()
        {
            // Prefills the editor with the two current project-level sunset-graph bounds.
            var viewModel = new SunsetGraphImportanceEditorViewModel
            {
                DashboardSunsetGraphOptionalUpperBound = applicationContext.ProjectSettings.DashboardSunsetGraphOptionalUpperBound,
                DashboardSunsetGraphImportantUpperBound = applicationContext.ProjectSettings.DashboardSunsetGraphImportantUpperBound
            };
            return View("SunsetGraphImportanceEditor", (object)viewModel);
        }

        [HttpPost]
        public ActionResult SaveSunsetGraphImportanceConfiguration(int optionalUpperBound, int importantUpperBound)
        {
            // Both bounds are stored exactly as received, and an empty response is returned.
            applicationContext.ProjectSettings.DashboardSunsetGraphOptionalUpperBound = optionalUpperBound;
            applicationContext.ProjectSettings.DashboardSunsetGraphImportantUpperBound = importantUpperBound;
            return new EmptyResult();
        }

        private IterationDetailsConfigurationViewModel GetIterationDetailsConfigurationViewModel()
        {
            var project = applicationContext.Project.CurrentProject;
            // The root backlog is fetched with the flag set to true and the detailed backlog list
            // is fetched separately; the presenter combines both into the model that both
            // iteration-details actions share.
            var rootBacklog = backlogRepository.GetRootBacklog(project, true);
            var backlogs = backlogRepository.GetBacklogsWithDetails(project);

            var iterationDetailsConfigurationViewModel = iterationDetailsConfigurationPresenter.GetIterationDetailsConfigurationViewModel(rootBacklog, backlogs);
            return iterationDetailsConfigurationViewModel;
        }

        private FastTrackBoard MapFastTrackColumns(FastTrackInput fastTrackInput)
        {
            // Maps the posted input field by field, and columns keep their posted order. Titles
            // are HTML-decoded, so a title sent as "A &amp; B" is stored as "A & B". Item counts
            // become MinimumLimit and MaximumLimit. The integer AssignmentOption is cast to the
            // enum without a range check, so an unknown number is kept as an unnamed enum value.
            return new FastTrackBoard()
            {
                Id = fastTrackInput.Id,
                Name = fastTrackInput.Name,
                Columns = fastTrackInput.Columns.Select(x => new FastTrackColumn()
                {
                    Name = Server.HtmlDecode(x.Title),
                    MinimumLimit = x.MinimumItems,
                    MaximumLimit = x.MaximumItems,
                    AssignmentOption = (FastTrackColumnAssignmentOption)x.AssignmentOption,
                    States = x.States,
                }).ToList()
            };
        }
    }
}
