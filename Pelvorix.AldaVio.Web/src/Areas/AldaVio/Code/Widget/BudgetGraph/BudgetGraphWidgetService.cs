/*
 * Serves the budget graph dashboard widget on top of the generic widget service: a configuration
 * of project, team, team-classification flag and iteration id is built from the dashboard's stored
 * settings, corrected by AdjustConfiguration, and then used to produce either the editor view
 * model or the graph view model. The iteration id is kept as a string in the configuration and
 * turned into an int with Convert.ToInt32 wherever it is passed on, so null becomes 0 and
 * non-numeric text throws FormatException.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.SunsetGraph;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.BudgetGraph
{
    public class BudgetGraphWidgetService : WidgetService<WidgetConfiguration>
    {
        private readonly IBacklogRepository backlogRepository;
        private readonly IBacklogService backlogService;
        private readonly IBudgetGraphPresenter budgetGraphPresenter;
        private readonly IBudgetGraphService budgetGraphService;
        private readonly ISingleIterationEditorPresenter singleIterationEditorPresenter;

        public BudgetGraphWidgetService(
            IProjectDao projectDao,
            IWidgetConfigurationStore widgetConfigurationStore,
            IBacklogService backlogService,
            IBacklogRepository backlogRepository,
            IBudgetGraphPresenter budgetGraphPresenter,
            IBudgetGraphService budgetGraphService,
            ISingleIterationEditorPresenter singleIterationEditorPresenter) : base(projectDao, widgetConfigurationStore)
        {
            this.backlogService = backlogService;
            this.backlogRepository = backlogRepository;
            this.budgetGraphPresenter = budgetGraphPresenter;
            this.budgetGraphService = budgetGraphService;
            this.singleIterationEditorPresenter = singleIterationEditorPresenter;
            // Fixes the widget type name for every instance of this service.
            WidgetTypeName = "BudgetGraph";
        }
        public SingleIterationEditorViewModel GetEditorViewModel(WidgetConfiguration widgetConfiguration,
            TfsWebContext tfsWebContext)
        {
            // The two trailing 2s are passed to the presenter as given; the sprint goal editor
            // passes 2 and 1 in the same places.
            var singleIterationEditorViewModel = singleIterationEditorPresenter.GetSingleIterationEditorViewModel(
                tfsWebContext,
                widgetConfiguration.Project,
                widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                Convert.ToInt32(widgetConfiguration.IterationId),
                2,
                2);

            return singleIterationEditorViewModel;
        }

        protected override WidgetConfiguration BuildConfigurationFromSettings(string widgetId, string dashboardName,
            IApplicationContext applicationContext)
        {
            // Settings are looked up per widget id, and each getter is further keyed by dashboard
            // name; the project and team getters also receive the current project's name and
            // active team.
            var dashboardWidgetSettings = applicationContext.DashboardSettings.GetWidgetSettings(widgetId);

            // ToString stores the iteration id as text, which the other methods convert back with
            // Convert.ToInt32.
            var budgetGraphWidgetConfiguration = new WidgetConfiguration
            {
                Project = dashboardWidgetSettings.GetBudgetGraphProject(dashboardName, applicationContext.Project.CurrentProject.Name),
                Team = dashboardWidgetSettings.GetBudgetGraphTeam(dashboardName, applicationContext.Project.ActiveTeam),
                IgnoreTeamClassification = dashboardWidgetSettings.GetBudgetGraphIgnoreTeamClassification(dashboardName),
                IterationId = dashboardWidgetSettings.GetBudgetGraphIterationId(dashboardName).ToString()
            };

            return budgetGraphWidgetConfiguration;
        }

        public override WidgetConfiguration AdjustConfiguration(WidgetConfiguration widgetConfiguration)
        {
            // Replaces the iteration id with whatever VerifyBacklog returns for this project, team
            // and flag, e.g. a stored "57" goes in as 57 and the returned int is written back as
            // text; the same instance is mutated and returned.
            widgetConfiguration.IterationId = backlogService.VerifyBacklog(
                widgetConfiguration.Project,
                widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                Convert.ToInt32(widgetConfiguration.IterationId)).ToString();

            return widgetConfiguration;
        }

        public BudgetGraphViewModel GetViewModel(WidgetConfiguration widgetConfiguration)
        {
            // Parsed once so the graph data and the backlog are fetched for the same iteration.
            var iterationId = Convert.ToInt32(widgetConfiguration.IterationId);

            var budgetGraph = budgetGraphService.BuildGraphData(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                iterationId);

            var backlog = backlogRepository.GetBacklog(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                iterationId);

            // The presenter combines the computed graph data with the backlog for that iteration
            // into the view model.
            var budgetGraphViewModel = budgetGraphPresenter.GetBudgetGraphViewModel(budgetGraph, backlog);
            return budgetGraphViewModel;
        }
    }
}
