/*
 * Runs a team's dashboard: it renders the dashboard page, switches TV mode on and off, and serves
 * the data, editor and save requests of each widget. Older widget kinds each have their own set of
 * endpoints, backed by a widget service that the constructor builds. Reads call GetConfiguration
 * with the ApplicationContext and then GetViewModel; saves build a configuration from the posted
 * fields, pass it through AdjustConfiguration where the endpoint calls it, and then
 * SaveConfiguration. Newer widgets use the generic endpoints (GetData, GetEditor,
 * SaveWidgetSettings, RefreshWidgetEditor, RemoveWidgetV2). These look up an IWidgetInstance in
 * widgetRepository by id and by a scope that ScopeHelper derives from dashboardName. Several
 * actions share state through ApplicationContext: the TV-mode flag, the per-dashboard widget
 * settings and positions, and the current project and team.
 */
using System;
using System.Security;
using System.Web.Mvc;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.HourBurndown;
using Pelvorix.AldaVio.Core.Widget.VelocityChart;
using Pelvorix.AldaVio.Core.Widget.StoryPointBurndown;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.SunsetGraph;
using Pelvorix.AldaVio.Domain.Services.Team;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.BudgetGraph;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.HourBurndown;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.SunsetCCF;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.SunsetGraph;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.SunsetEVM;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.SprintGoal;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.StoryPointBurndown;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.VelocityChart;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.WorkItemList;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters;
using ITeamConfigurationService = Pelvorix.AldaVio.Domain.Services.Team.ITeamConfigurationService;
using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    /// <summary>
    /// Requires a team context, disables output caching through the "NoCache" profile, and routes
    /// at team level, so every action here runs with an active team.
    /// </summary>
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.TeamContext)]
    public class DashboardController : AldaVioAgileController
    {
        /// <summary>
        /// The first group of fields is stored straight from the constructor. The generic widget
        /// endpoints and the dashboard-level actions use them directly.
        /// </summary>
        private readonly IDashboardPresenter dashboardPresenter;
        private readonly IAreaRepository areaRepository;
        private readonly IBacklogRepository backlogRepository;
        private readonly IAddWidgetDialogPresenter addWidgetDialogPresenter;
        private readonly ITeamConfigurationService teamConfigurationService;
        private readonly IProjectDao projectDao;
        private readonly IProjectRepository projectRepository;
        private readonly IWidgetRepository widgetRepository;
        private readonly WidgetMigrator widgetMigrator;

        /// <summary>
        /// One service for each older widget kind. Each is built in the constructor from the
        /// injected collaborators, and all of them serve the kind-specific Get…Data, Get…Editor and
        /// Save…Settings actions below.
        /// </summary>
        private readonly HourBurndownWidgetService hourBurndownWidgetService;
        private readonly SunsetGraphWidgetService sunsetGraphWidgetService;
        private readonly SunsetCCFWidgetService sunsetCCFWidgetService;
        private readonly SunsetEVMWidgetService sunsetEVMWidgetService;
        private readonly StoryPointBurndownWidgetService storyPointBurndownWidgetService;
        private readonly VelocityChartWidgetService velocityChartWidgetService;
        private readonly WorkItemListWidgetService workItemListWidgetService;
        private readonly SprintGoalWidgetService sprintGoalWidgetService;
        private readonly BudgetGraphWidgetService budgetGraphWidgetService;

        /// <summary>
        /// Reports the board type to the AldaVioAgileController base class, which receives this
        /// value for every request.
        /// </summary>
        protected override BoardType BoardType
        {
            get { return BoardType.Dashboard; }
        }

        /// <summary>
        /// Most parameters are not kept as fields. They only feed the widget services built below,
        /// so adding a dependency to a widget service means adding it to this parameter list as
        /// well.
        /// </summary>
        public DashboardController(IApplicationContextInitializer applicationContextInitializer,
            IDashboardPresenter dashboardPresenter, IBacklogService backlogService, IAreaRepository areaRepository,
            IHourBurndownService hourBurndownService, IBurndownPresenter burndownPresenter,
            IStoryPointBurndownService storyPointBurndownService, IVelocityChartService velocityChartService,
            IVelocityChartPresenter velocityChartPresenter, IVelocityChartEditorPresenter velocityChartEditorPresenter,
            IBurndownEditorPresenter burndownEditorPresenter, ISunsetGraphService sunsetGraphService,
            ISunsetGraphPresenter sunsetGraphPresenter, ISingleIterationEditorPresenter singleIterationEditorPresenter,
            IBudgetGraphPresenter budgetGraphPresenter, IBudgetGraphService budgetGraphService, IBacklogRepository backlogRepository, ISunsetCCFPresenter sunsetCCFPresenter, ISunsetCCFService sunsetCCFService, ISunsetEVMGraphService sunsetEVMGraphService, ISunsetEVMPresenter sunsetEVMPresenter, IAddWidgetDialogPresenter addWidgetDialogPresenter, IBacklogItemRepository backlogItemRepository, IWorkItemListWidgetPresenter workItemListWidgetPresenter, ISprintGoalPresenter sprintGoalPresenter,
            ITeamConfigurationService teamConfigurationService, IProjectDao projectDao, IProjectRepository projectRepository, IWidgetRepository widgetRepository, WidgetMigrator widgetMigrator, IWidgetConfigurationStore widgetConfigurationStore)
            : base(applicationContextInitializer)
        {
            this.dashboardPresenter = dashboardPresenter;
            this.areaRepository = areaRepository;
            this.backlogRepository = backlogRepository;
            this.addWidgetDialogPresenter = addWidgetDialogPresenter;
            this.teamConfigurationService = teamConfigurationService;
            this.projectDao = projectDao;
            this.projectRepository = projectRepository;
            this.widgetRepository = widgetRepository;
            this.widgetMigrator = widgetMigrator;

            // The hour and story point burndown services receive the same burndownPresenter and
            // burndownEditorPresenter instances. Every service receives projectDao and
            // widgetConfigurationStore.
            hourBurndownWidgetService = new HourBurndownWidgetService(backlogService, areaRepository, hourBurndownService, burndownPresenter, backlogRepository, burndownEditorPresenter, projectDao, widgetConfigurationStore);
            storyPointBurndownWidgetService = new StoryPointBurndownWidgetService(backlogService, areaRepository, storyPointBurndownService, burndownPresenter, backlogRepository, burndownEditorPresenter, projectDao, widgetConfigurationStore);
            sunsetGraphWidgetService = new SunsetGraphWidgetService(projectDao, widgetConfigurationStore, backlogService, areaRepository, burndownEditorPresenter, backlogRepository, sunsetGraphService, sunsetGraphPresenter);
            sunsetCCFWidgetService = new SunsetCCFWidgetService(projectDao, widgetConfigurationStore, backlogService, singleIterationEditorPresenter, sunsetCCFPresenter, sunsetCCFService, backlogRepository);
            sunsetEVMWidgetService = new SunsetEVMWidgetService(projectDao, widgetConfigurationStore, backlogService, backlogRepository, sunsetEVMGraphService, sunsetEVMPresenter, singleIterationEditorPresenter);
            velocityChartWidgetService = new VelocityChartWidgetService(projectDao, widgetConfigurationStore, areaRepository, velocityChartService, velocityChartPresenter, velocityChartEditorPresenter);
            workItemListWidgetService = new WorkItemListWidgetService(projectDao, widgetConfigurationStore, backlogService, areaRepository, backlogRepository, backlogItemRepository, workItemListWidgetPresenter, burndownEditorPresenter);
            sprintGoalWidgetService = new SprintGoalWidgetService(backlogService, backlogRepository, projectDao, widgetConfigurationStore, projectRepository, sprintGoalPresenter, singleIterationEditorPresenter);
            budgetGraphWidgetService = new BudgetGraphWidgetService(projectDao, widgetConfigurationStore, backlogService, backlogRepository, budgetGraphPresenter, budgetGraphService, singleIterationEditorPresenter);
        }

        /// <summary>
        /// Before the action runs, the license is validated against the fixed identifier in the
        /// attribute and the configuration is checked by ValidateConfiguration.
        /// </summary>
        [HttpGet]
        [ValidateLicense("{1C558E5B-88D1-4042-B299-D01529A2A392}")]
        [ValidateConfiguration]
        public ActionResult Index(string dashboardName)
        {
            // A missing dashboardName falls back to "my". So a request with no name shows the
            // personal dashboard, which is the same one MyDashboard redirects to.
            DashboardViewModel viewModel = dashboardPresenter.GetDashboardViewModel(dashboardName ?? "my");
            return View(viewModel);
        }

        [HttpGet]
        public ActionResult MyDashboard()
        {
            // An optional tvMode query or form value is parsed as an integer and turned into a
            // boolean. "1" becomes true and "0" becomes false, and any nonzero integer such as "2"
            // also counts as true. A non-integer value makes Int32.Parse throw before the redirect
            // happens.
            if (!string.IsNullOrEmpty(Request.Params["tvMode"]))
                ApplicationContext.View.DashboardTvMode = Convert.ToBoolean(Int32.Parse(Request.Params["tvMode"]));
            // The flag is stored in ApplicationContext first, so Index reads it after the
            // redirect.
            return RedirectToAction("Index", new { dashboardName = "my" });
        }

        [HttpGet]
        public ActionResult TeamDashboard()
        {
            // Same tvMode handling as MyDashboard. Only the target dashboard name differs.
            if (!string.IsNullOrEmpty(Request.Params["tvMode"]))
                ApplicationContext.View.DashboardTvMode = Convert.ToBoolean(Int32.Parse(Request.Params["tvMode"]));
            return RedirectToAction("Index", new { dashboardName = "team" });
        }

        [HttpPost]
        public ActionResult EnterTvMode()
        {
            // Sets the shared TV-mode flag. The empty result means the caller only needs a success
            // status.
            ApplicationContext.View.DashboardTvMode = true;
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult ExitTvMode()
        {
            // Clears the same flag that EnterTvMode and the tvMode parameter set.
            ApplicationContext.View.DashboardTvMode = false;
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetBudgetGraphData(string widgetId, string dashboardName)
        {
            // Both reading the configuration and building the view model run inside the try, so an
            // AldaVioException from either one is rewritten below.
            try
            {
                WidgetConfiguration configuration = budgetGraphWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
                BudgetGraphViewModel viewModel = budgetGraphWidgetService.GetViewModel(configuration);
                return Json(viewModel, JsonRequestBehavior.AllowGet);
            }
            catch (AldaVioException e)
            {
                // Builds the URL of the configuration page with its third tab (index 2) selected.
                string url = TfsWebContext.Url.Action("IndexWithTab", "Configuration", new { selectedTab = 2 });
                // The caught message is used as a format string. Placeholder {0} receives the
                // opening anchor tag and {1} the closing one, so for a message like "Set up
                // {0}rates{1}" only "rates" becomes a link. The new exception replaces the
                // original, and the original is not kept as inner exception.
                throw new AldaVioException(string.Format(e.Message, "<a href='" + url + "'>", "</a>"));
            }
        }

        [HttpGet]
        public ActionResult GetBudgetGraphEditor(string widgetId, string dashboardName)
        {
            // The editor reads the stored configuration the same way the data endpoint does, so
            // the form opens with the saved values.
            WidgetConfiguration configuration = budgetGraphWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            // TfsWebContext is passed so the editor model can be built for the current web
            // context.
            SingleIterationEditorViewModel viewModel = budgetGraphWidgetService.GetEditorViewModel(configuration, TfsWebContext);
            return PartialView("SingleIterationEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveBudgetGraphSettings(string widgetId, string project, string team, bool ignoreTeamClassification, int iterationId, string dashboardName)
        {
            // The integer iteration id is stored as a string. For example, iterationId 42 becomes
            // "42" in the configuration.
            WidgetConfiguration configuration = new WidgetConfiguration { Project = project, Team = team, IgnoreTeamClassification = ignoreTeamClassification, IterationId = iterationId.ToString() };
            // The object returned by AdjustConfiguration replaces the one built from the posted
            // fields, and only that returned object is saved.
            configuration = budgetGraphWidgetService.AdjustConfiguration(configuration);
            budgetGraphWidgetService.SaveConfiguration(widgetId, dashboardName, configuration);
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetSunsetCCFData(string widgetId, string dashboardName)
        {
            try
            {
                // Reads the sunset CCF configuration for this widget and dashboard inside the try,
                // so a missing-configuration AldaVioException is rewritten with a link below.
                WidgetConfiguration configuration = sunsetCCFWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
                SunsetCCFViewModel viewModel = sunsetCCFWidgetService.GetViewModel(configuration);
                // The CCF data is sent as JSON that allows GET requests, the same as the budget
                // graph.
                return Json(viewModel, JsonRequestBehavior.AllowGet);
            }
            catch (AldaVioException e)
            {
                // Same configuration-tab link rewrite as GetBudgetGraphData.
                string url = TfsWebContext.Url.Action("IndexWithTab", "Configuration", new { selectedTab = 2 });
                throw new AldaVioException(string.Format(e.Message, "<a href='" + url + "'>", "</a>"));
            }
        }

        [HttpGet]
        public ActionResult GetSunsetCCFEditor(string widgetId, string dashboardName)
        {
            WidgetConfiguration configuration = sunsetCCFWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            // The CCF editor uses the shared SingleIterationEditor partial, because its settings
            // hold a single iteration.
            var viewModel = sunsetCCFWidgetService.GetEditorViewModel(configuration, TfsWebContext);
            return PartialView("SingleIterationEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveSunsetCCFSettings(string widgetId, string project, string team, bool ignoreTeamClassification, int iterationId, string dashboardName)
        {
            // The posted fields map the same way as in the budget graph save: project, team,
            // team-classification flag and the iteration id as a string.
            WidgetConfiguration configuration = new WidgetConfiguration { Project = project, Team = team, IgnoreTeamClassification = ignoreTeamClassification, IterationId = iterationId.ToString() };
            configuration = sunsetCCFWidgetService.AdjustConfiguration(configuration);
            sunsetCCFWidgetService.SaveConfiguration(widgetId, dashboardName, configuration);
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetSunsetEVMData(string widgetId, string dashboardName)
        {
            try
            {
                // Reads the EVM configuration inside the try so its errors get the link rewrite.
                WidgetConfiguration configuration = sunsetEVMWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
                SunsetEVMViewModel viewModel = sunsetEVMWidgetService.GetViewModel(configuration);
                // Unlike budget and CCF data, the EVM data is rendered server-side as the
                // SunsetEVM partial view and not returned as JSON.
                return PartialView("SunsetEVM", viewModel);
            }
            catch (AldaVioException e)
            {
                // Same link rewrite into the configuration page's third tab.
                string url = TfsWebContext.Url.Action("IndexWithTab", "Configuration", new { selectedTab = 2 });
                throw new AldaVioException(string.Format(e.Message, "<a href='" + url + "'>", "</a>"));
            }
        }

        [HttpGet]
        public ActionResult GetSunsetEVMEditor(string widgetId, string dashboardName)
        {
            WidgetConfiguration configuration = sunsetEVMWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            // The EVM editor also uses SingleIterationEditor.
            var viewModel = sunsetEVMWidgetService.GetEditorViewModel(configuration, TfsWebContext);
            return PartialView("SingleIterationEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveSunsetEVMSettings(string widgetId, string project, string team, bool ignoreTeamClassification, int iterationId, string dashboardName)
        {
            // The EVM configuration is built from a single iteration, adjusted, and then saved
            // under the widget id and dashboard.
            WidgetConfiguration configuration = new WidgetConfiguration { Project = project, Team = team, IgnoreTeamClassification = ignoreTeamClassification, IterationId = iterationId.ToString() };
            configuration = sunsetEVMWidgetService.AdjustConfiguration(configuration);
            sunsetEVMWidgetService.SaveConfiguration(widgetId, dashboardName, configuration);
            return new EmptyResult();
        }

        /// <summary>
        /// This action has no HTTP verb attribute, so MVC accepts it for any verb. It also has no
        /// try/catch, so exceptions pass through unchanged.
        /// </summary>
        public ActionResult GetSprintGoalData(string widgetId, string dashboardName)
        {
            WidgetConfiguration configuration = sprintGoalWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            SprintGoalViewModel viewModel = sprintGoalWidgetService.GetViewModel(configuration);
            // The sprint goal is rendered as the SprintGoalWidget partial view.
            return PartialView("SprintGoalWidget", viewModel);
        }

        [HttpGet]
        public ActionResult GetSprintGoalEditor(string widgetId, string dashboardName)
        {
            WidgetConfiguration configuration = sprintGoalWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            // The sprint goal editor is the single-iteration editor as well.
            var viewModel = sprintGoalWidgetService.GetEditorViewModel(configuration, TfsWebContext);
            return PartialView("SingleIterationEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveSprintGoalSettings(string widgetId, string project, string team, bool ignoreTeamClassification, int iterationId, string dashboardName)
        {
            // Same single-iteration configuration mapping as the other sprint-level widgets.
            WidgetConfiguration configuration = new WidgetConfiguration { Project = project, Team = team, IgnoreTeamClassification = ignoreTeamClassification, IterationId = iterationId.ToString() };
            configuration = sprintGoalWidgetService.AdjustConfiguration(configuration);
            sprintGoalWidgetService.SaveConfiguration(widgetId, dashboardName, configuration);
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetSunsetGraphData(string widgetId, string dashboardName)
        {
            // Unlike the budget, CCF and EVM data actions, there is no catch here, so an
            // AldaVioException reaches the caller without the configuration link.
            WidgetConfiguration configuration = sunsetGraphWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            SunsetGraphViewModel viewModel = sunsetGraphWidgetService.GetViewModel(configuration);
            // The sunset graph data is returned as JSON.
            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult GetSunsetGraphEditor(string widgetId, string dashboardName)
        {
            WidgetConfiguration configuration = sunsetGraphWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            var viewModel = sunsetGraphWidgetService.GetEditorViewModel(configuration, TfsWebContext);
            // SprintAreaWidgetEditor is used because this widget stores both an iteration and an
            // area.
            return PartialView("SprintAreaWidgetEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveSunsetGraphSettings(string widgetId, string project, string team, bool ignoreTeamClassification, int iterationId,int areaId, string dashboardName)
        {
            // Both ids are converted to strings. For example, iterationId 7 and areaId 3 are saved
            // as "7" and "3".
            WidgetConfiguration configuration = new WidgetConfiguration { Project = project, Team = team, IgnoreTeamClassification = ignoreTeamClassification, IterationId = iterationId.ToString(), AreaId = areaId.ToString(), };
            configuration = sunsetGraphWidgetService.AdjustConfiguration(configuration);
            sunsetGraphWidgetService.SaveConfiguration(widgetId, dashboardName, configuration);
            return new EmptyResult();
        }        

        [HttpGet]
        public ActionResult GetVelocityChartData(string widgetId, string dashboardName)
        {
            // Velocity charts use their own VelocityChartConfiguration type, not the shared
            // WidgetConfiguration.
            VelocityChartConfiguration configuration = velocityChartWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            CategorizedChartViewModel viewModel = velocityChartWidgetService.GetViewModel(configuration);
            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult GetVelocityChartEditor(string widgetId, string dashboardName)
        {
            VelocityChartConfiguration configuration = velocityChartWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            VelocityChartEditorViewModel viewModel = velocityChartWidgetService.GetEditorViewModel(configuration, TfsWebContext);
            // The velocity chart has its own editor partial, VelocityChartWidgetEditor.
            return PartialView("VelocityChartWidgetEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveVelocityChartSettings(string widgetId, string project, string team, bool ignoreTeamClassification, string iterations, int areaId, string dashboardName)
        {
            // Iterations is saved exactly as the posted string. Unlike the other save actions,
            // this one does not call AdjustConfiguration before saving.
            var configuration = new VelocityChartConfiguration { Project = project, Team = team, IgnoreTeamClassification = ignoreTeamClassification, AreaId = areaId.ToString(), Iterations = iterations };
            velocityChartWidgetService.SaveConfiguration(widgetId, dashboardName, configuration);
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetHourBurndownData(string widgetId, string dashboardName, bool previous = false)
        {
            // The hour burndown uses HourBurndownConfiguration, which carries reference iteration
            // and area ids in addition to the shared fields.
            HourBurndownConfiguration configuration = hourBurndownWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            // The previous flag defaults to false and is passed to GetViewModel with the
            // configuration. The caller sets it to request the chart built with the previous flag.
            CategorizedChartViewModel viewModel = hourBurndownWidgetService.GetViewModel(previous, configuration);
            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult GetHourBurndownEditor(string widgetId, string dashboardName)
        {
            HourBurndownConfiguration configuration = hourBurndownWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            // Both burndown kinds share the BurndownEditorViewModel and the BurndownWidgetEditor
            // partial.
            BurndownEditorViewModel viewModel = hourBurndownWidgetService.GetEditorViewModel(configuration, TfsWebContext);
            return PartialView("BurndownWidgetEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveHourBurndownSettings(string widgetId, string project, string team, bool ignoreTeamClassification, int iterationId, int areaId, int previousIterationId, int previousAreaId, string dashboardName)
        {
            // The posted previousIterationId and previousAreaId become ReferenceIterationId and
            // ReferenceAreaId and stay integers. The current iteration and area ids are converted
            // to strings.
            HourBurndownConfiguration configuration = new HourBurndownConfiguration { Project = project, Team = team, IgnoreTeamClassification = ignoreTeamClassification, IterationId = iterationId.ToString(), AreaId = areaId.ToString(), ReferenceIterationId = previousIterationId, ReferenceAreaId = previousAreaId };
            configuration = hourBurndownWidgetService.AdjustConfiguration(configuration);
            hourBurndownWidgetService.SaveConfiguration(widgetId, dashboardName, configuration);
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetWorkItemListWidgetData(string widgetId, string dashboardName)
        {
            // The configuration is read outside the try, so a failure there is not wrapped. Only
            // failures while building the view model are turned into AldaVioException.
            WidgetConfiguration configuration = workItemListWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            try
            {
                WorkItemListWidgetViewModel viewModel = workItemListWidgetService.GetViewModel(configuration);
                // The work item list is rendered server-side as the WorkItemListWidget partial.
                return PartialView("WorkItemListWidget", viewModel);
            }
            catch (System.Exception e)
            {
                // Any failure becomes an AldaVioException that keeps the original message and
                // inner exception.
                throw new AldaVioException(e.Message, e);
            }
        }

        [HttpGet]
        public ActionResult GetWorkItemListWidgetEditor(string widgetId, string dashboardName)
        {
            WidgetConfiguration configuration = workItemListWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            // The work item list shares SprintAreaWidgetEditor with the sunset graph, since both
            // store an iteration and an area.
            var viewModel = workItemListWidgetService.GetEditorViewModel(configuration, TfsWebContext);
            return PartialView("SprintAreaWidgetEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveWorkItemListWidgetSettings(string widgetId, string project, string team, bool ignoreTeamClassification, int iterationId, int areaId, string dashboardName)
        {
            // Same iteration-and-area mapping as the sunset graph save, followed by adjust and
            // save.
            WidgetConfiguration configuration = new WidgetConfiguration { Project = project, Team = team, IgnoreTeamClassification = ignoreTeamClassification, IterationId = iterationId.ToString(), AreaId = areaId.ToString() };
            configuration = workItemListWidgetService.AdjustConfiguration(configuration);
            workItemListWidgetService.SaveConfiguration(widgetId, dashboardName, configuration);
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetStoryPointBurndownData(string widgetId, string dashboardName, bool previous = false)
        {
            // Story point burndown mirrors the hour burndown, with its own configuration type and
            // service.
            StoryPointBurndownConfiguration configuration = storyPointBurndownWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            // As with hours, previous defaults to false and is passed to GetViewModel with the
            // configuration.
            CategorizedChartViewModel viewModel = storyPointBurndownWidgetService.GetViewModel(previous, configuration);
            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult GetStoryPointBurndownEditor(string widgetId, string dashboardName)
        {
            StoryPointBurndownConfiguration configuration = storyPointBurndownWidgetService.GetConfiguration(widgetId, dashboardName, ApplicationContext);
            // The story point editor reuses the burndown editor partial.
            BurndownEditorViewModel viewModel = storyPointBurndownWidgetService.GetEditorViewModel(configuration, TfsWebContext);
            return PartialView("BurndownWidgetEditor", viewModel);
        }

        [HttpPost]
        public ActionResult SaveStoryPointBurndownSettings(string widgetId, string project, string team, bool ignoreTeamClassification, int iterationId, int areaId, int previousIterationId, int previousAreaId, string dashboardName)
        {
            // Reference ids map the same way as in SaveHourBurndownSettings.
            StoryPointBurndownConfiguration configuration = new StoryPointBurndownConfiguration { Project = project, Team = team, IgnoreTeamClassification = ignoreTeamClassification, IterationId = iterationId.ToString(), AreaId = areaId.ToString(), ReferenceIterationId = previousIterationId, ReferenceAreaId = previousAreaId };
            configuration = storyPointBurndownWidgetService.AdjustConfiguration(configuration);
            storyPointBurndownWidgetService.SaveConfiguration(widgetId, dashboardName, configuration);
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetAddWidgetDialog()
        {
            // Returns the dialog that lists the widget kinds that can be added, as produced by the
            // presenter.
            AddWidgetDialogViewModel viewModel = addWidgetDialogPresenter.GetAddWidgetDialogViewModel();
            return PartialView("AddWidgetDialog", viewModel);
        }

        [HttpPost]
        public ActionResult CreateWidget(string type, int version, string dashboardName)
        {
            // The presenter builds the new widget's view model, including the Id used below.
            WidgetViewModel viewModel = dashboardPresenter.CreateWidgetViewModel(type);
            // Only version 2 widgets are registered in widgetRepository. That registration is what
            // lets the generic GetData, GetEditor and SaveWidgetSettings actions find them later
            // by this id.
            if (version == 2)
            {
                // The project name, project GUID and active team are taken from the current
                // ApplicationContext, so the widget is tied to the project and team the request
                // runs under.
                string projectName = ApplicationContext.Project.CurrentProject.Name;
                string projectId = ApplicationContext.Project.CurrentProject.Guid.ToString();
                string teamId = ApplicationContext.Project.ActiveTeam;
                // The scope comes from dashboardName, which keeps one widget id apart on different
                // dashboards.
                widgetRepository.CreateWidget(viewModel.Id, type, projectId, projectName, teamId, ScopeHelper.GetScope(dashboardName));
            }
            // Both versions get the same Widget partial, built from the view model created above.
            return PartialView("Widget", viewModel);
        }

        [HttpPost]
        public ActionResult RemoveWidget(string widgetId, string dashboardName, int version = 1)
        {
            // Clears the widget's stored settings for this dashboard in
            // ApplicationContext.DashboardSettings.
            IDashboardWidgetSettings widgetSettings = ApplicationContext.DashboardSettings.GetWidgetSettings(widgetId);
            widgetSettings.Clear(dashboardName);
            // RemoveWidgetV2 is called as a plain method and not through a redirect. It deletes
            // the repository entry as well, so both storage paths are cleared for the widget.
            RemoveWidgetV2(widgetId, dashboardName);
            return new EmptyResult();
        }

        [HttpPost]
        public ActionResult SavePositions(string serializedPositions, string dashboardName)
        {
            // The positions string is stored exactly as received for the named dashboard, and this
            // action does not parse it.
            ApplicationContext.DashboardSettings.SetWidgetPositions(dashboardName, serializedPositions);
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetTeams(string projectName, bool ignoreTeamClassification)
        {
            // Two views of the same project are loaded. The domain IProject feeds the iteration
            // and area lists, and the work-item-tracking Project feeds the team list.
            IProject project = projectRepository.GetProject(projectName);
            Project tfsProject = projectDao.GetProject(projectName);

            try
            {
                // The active team is preselected only when the requested project is the current
                // one. For another project, selectedTeam is empty.
                string selectedTeam = ApplicationContext.Project.CurrentProject.Name == projectName ? ApplicationContext.Project.ActiveTeam : string.Empty;
                // A single JSON object carries the Teams, Iterations and Areas lists. The last two
                // follow the ignoreTeamClassification flag.
                return Json(
                    new
                    {
                        Teams = TeamsHelper.ConvertTeamsToSelectListItems(teamConfigurationService, tfsProject, selectedTeam),
                        Iterations = IterationsHelper.ConvertBacklogsToSelectListItems(project, selectedTeam, ignoreTeamClassification, backlogRepository, project.Id),
                        Areas = AreasHelper.ConvertAreasToSelectListItems(project, selectedTeam, ignoreTeamClassification, areaRepository, project.Id),
                    }, JsonRequestBehavior.AllowGet);
            }
            catch (SecurityException e)
            {
                // The permission failure is rewrapped as an AldaVioException, with the
                // original kept as the inner exception.
                throw new AldaVioException(e.Message, e);
            }
        }

        [HttpGet]
        public ActionResult GetClassification(string projectName, string teamId, bool ignoreTeamClassification)
        {
            // This overload loads the project together with teamId, and the lists below are
            // filtered for that team.
            IProject project = projectRepository.GetProject(projectName, teamId);
            // Returns the iteration and area lists for a team once it has been chosen, without
            // reloading the team list.
            var classification = new
            {
                Iterations = IterationsHelper.ConvertBacklogsToSelectListItems(project, teamId, ignoreTeamClassification, backlogRepository, project.Id),
                Areas = AreasHelper.ConvertAreasToSelectListItems(project, teamId, ignoreTeamClassification, areaRepository, project.Id),
            };
            return Json(classification, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult RefreshWidgetEditor(string widgetId, string widgetConfiguration, string dashboardName)
        {
            // Generic endpoint. It finds the widget by id within the dashboard's scope and returns
            // an empty result if none exists.
            IWidgetInstance widget = widgetRepository.GetWidget(widgetId, ScopeHelper.GetScope(dashboardName));
            if (widget == null) return new EmptyResult();
            // The widget itself builds the refreshed editor data from the configuration string
            // sent by the client, so the shape of that string is defined by each widget kind.
            object viewModel = widget.RefreshWidgetEditorData(widgetConfiguration);
            // The refreshed editor data is returned as JSON that allows GET.
            return Json(viewModel, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult PrintWidget(string widgetId, string title, string subtitle, string imageData) 
        {
            // The print page is built only from the posted title, subtitle and image data.
            var viewModel = new PrintViewModel { Title = title, Subtitle = subtitle, ImageData = imageData };
            return View("Print", viewModel);
        }

        [HttpPost]
        public ActionResult SaveWidgetSettings(string widgetId, string widgetConfiguration, string dashboardName)
        {
            // The configuration string is stored as posted under the widget id and the dashboard's
            // scope.
            widgetRepository.StoreConfiguration(widgetId, widgetConfiguration, ScopeHelper.GetScope(dashboardName));
            return new EmptyResult();
        }

        [HttpGet]
        public ActionResult GetEditor(string widgetId, string dashboardName)
        {
            // Same lookup as RefreshWidgetEditor: an unknown id gives an empty result and no
            // error.
            IWidgetInstance widget = widgetRepository.GetWidget(widgetId, ScopeHelper.GetScope(dashboardName));
            if (widget == null) return new EmptyResult();
            object viewModel = widget.GetEditorViewModel();
            // The widget instance names its own editor partial through EditorName.
            return PartialView(widget.EditorName, viewModel);
        }

        [HttpGet]
        public ActionResult GetData(string widgetId, string dashboardName)
        {
            IWidgetInstance widget = widgetRepository.GetWidget(widgetId, ScopeHelper.GetScope(dashboardName));
            if (widget == null) return new EmptyResult();
            // The widget is migrated before its data is read, so GetData and ViewName come from
            // the instance that the migrator returns.
            widget = widgetMigrator.Migrate(widgetId, dashboardName, widget);
            var viewModel = widget.GetData();
            // The partial view's name comes from the migrated widget's ViewName.
            return PartialView(widget.ViewName, viewModel);
        }

        [HttpPost]
        public ActionResult RemoveWidgetV2(string widgetId, string dashboardName)
        {
            // Deletes the repository entry in the dashboard's scope. It is called directly and
            // also from RemoveWidget.
            widgetRepository.Delete(widgetId, ScopeHelper.GetScope(dashboardName));
            return new EmptyResult();
        }
    }
}
