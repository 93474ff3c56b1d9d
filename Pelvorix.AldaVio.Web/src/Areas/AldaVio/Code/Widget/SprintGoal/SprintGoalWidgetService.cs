/*
 * Serves the sprint goal dashboard widget on top of the generic widget service, with a
 * configuration of project, team, team-classification flag and an iteration id held as text.
 * Dashboard settings are read into that configuration, AdjustConfiguration replaces the iteration
 * with the result of VerifyBacklog, and the configuration then feeds the editor view model or the
 * sprint goal view model, which is built from the iteration's backlog alone.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using System;
using WidgetConfiguration = Pelvorix.AldaVio.Core.Widget.WidgetConfiguration;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.SprintGoal
{
    public class SprintGoalWidgetService : WidgetService<WidgetConfiguration>
    {
        private readonly IBacklogService backlogService;
        private readonly IBacklogRepository backlogRepository;
        private readonly IProjectRepository projectRepository;
        private readonly ISprintGoalPresenter sprintGoalPresenter;
        private readonly ISingleIterationEditorPresenter singleIterationEditorPresenter;

        public SprintGoalWidgetService(
            IBacklogService backlogService,
            IBacklogRepository backlogRepository,
            IProjectDao projectDao,
            IWidgetConfigurationStore widgetConfigurationStore,
            IProjectRepository projectRepository,
            ISprintGoalPresenter sprintGoalPresenter,
            ISingleIterationEditorPresenter singleIterationEditorPresenter) : base(projectDao, widgetConfigurationStore)
        {
            this.backlogService = backlogService;
            this.backlogRepository = backlogRepository;
            this.projectRepository = projectRepository;
            this.sprintGoalPresenter = sprintGoalPresenter;
            this.singleIterationEditorPresenter = singleIterationEditorPresenter;
            WidgetTypeName = "SprintGoal";
        }

        public SingleIterationEditorViewModel GetEditorViewModel(WidgetConfiguration widgetConfiguration,
            TfsWebContext tfsWebContext)
        {
            // The last two arguments are 2 and 1 here, where the budget graph editor passes 2 and
            // 2; they are handed to the presenter as given.
            var singleIterationEditorViewModel = singleIterationEditorPresenter.GetSingleIterationEditorViewModel(
                tfsWebContext,
                widgetConfiguration.Project,
                widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                Convert.ToInt32(widgetConfiguration.IterationId),
                2,
                1);

            return singleIterationEditorViewModel;
        }

        protected override WidgetConfiguration BuildConfigurationFromSettings(string widgetId, string dashboardName,
            IApplicationContext applicationContext)
        {
            // Unlike the other widgets, the team getter gets only the dashboard name, with no
            // active team passed in; the project getter still receives the current project's name.
            var dashboardWidgetSettings = applicationContext.DashboardSettings.GetWidgetSettings(widgetId);

            var sprintGoalWidgetConfiguration = new WidgetConfiguration
            {
                Project = dashboardWidgetSettings.GetSprintGoalProject(dashboardName, applicationContext.Project.CurrentProject.Name),
                Team = dashboardWidgetSettings.GetSprintGoalTeam(dashboardName),
                IgnoreTeamClassification = dashboardWidgetSettings.GetSprintGoalIgnoreTeamClassification(dashboardName),
                IterationId = dashboardWidgetSettings.GetSprintGoalIterationId(dashboardName).ToString()
            };

            return sprintGoalWidgetConfiguration;
        }

        public override WidgetConfiguration AdjustConfiguration(WidgetConfiguration widgetConfiguration)
        {
            // The stored text is parsed with Convert.ToInt32, so a null id reaches VerifyBacklog
            // as 0; the returned id is written back as text on the same instance that is returned.
            widgetConfiguration.IterationId = backlogService.VerifyBacklog(
                widgetConfiguration.Project,
                widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                Convert.ToInt32(widgetConfiguration.IterationId)).ToString();

            return widgetConfiguration;
        }

        public SprintGoalViewModel GetViewModel(WidgetConfiguration widgetConfiguration)
        {
            // The backlog is looked up with a project object from the project repository, not the
            // project name the other widgets pass, plus an extra true argument that the other
            // widgets' GetBacklog calls do not supply.
            var iterationId = Convert.ToInt32(widgetConfiguration.IterationId);
            var backlog = backlogRepository.GetBacklog(projectRepository.GetProject(widgetConfiguration.Project),
                                               widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification,
                                               iterationId, true);

            // The presenter builds the view model from the backlog only.
            var sprintGoalViewModel = sprintGoalPresenter.GetSprintGoalViewModel(backlog);
            return sprintGoalViewModel;
        }
    }
}
