using System.Collections.Generic;
using System.Globalization;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    using global::Pelvorix.AldaVio.Domain.Daos;
    using global::Pelvorix.AldaVio.Domain.Repositories;
    using global::Pelvorix.AldaVio.Domain.Services.Team;
    using global::Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers;
    using global::Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

    using Microsoft.TeamFoundation.Server.WebAccess;

    /// <summary>
    /// Builds the editor dialog for the velocity chart, which picks a project, team, area and any
    /// number of iterations.
    /// </summary>
    public class VelocityChartEditorPresenter : IVelocityChartEditorPresenter
    {
        private readonly IProjectRepository projectRepository;

        private readonly IProjectDao projectDao;

        private readonly ITeamConfigurationService teamConfigurationService;

        private readonly IBacklogRepository backlogRepository;

        private readonly IAreaRepository areaRepository;

        /// <summary>
        /// Takes every dependency through the constructor and keeps a reference to each.
        /// </summary>
        public VelocityChartEditorPresenter(
            IProjectRepository projectRepository,
            IBacklogRepository backlogRepository,
            IAreaRepository areaRepository,
            ITeamConfigurationService teamConfigurationService,
            IProjectDao projectDao)
        {
            this.projectRepository = projectRepository;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
            this.teamConfigurationService = teamConfigurationService;
            this.projectDao = projectDao;
        }

        /// <summary>
        /// Every iteration whose id is in selectedIterationIds is marked selected; the area list
        /// preselects selectedAreaId.
        /// </summary>
        public VelocityChartEditorViewModel GetEditorViewModel(
            TfsWebContext tfsWebContext,
            string selectedProject,
            string selectedTeam,
            bool ignoreTeamClassification,
            List<int> selectedIterationIds,
            int selectedAreaId)
        {
            // The repository project is scoped by team and feeds the iteration and area lists. The
            // project from the DAO is only used for the team list.
            var project = this.projectRepository.GetProject(selectedProject, selectedTeam);
            var tfsProject = this.projectDao.GetProject(selectedProject);

            // Iterations are built with 0 as the last argument. Selection is applied on the next
            // line, since several iterations can be selected at once.
            var iterations = IterationsHelper.ConvertBacklogsToSelectListItems(
                project,
                selectedTeam,
                ignoreTeamClassification,
                this.backlogRepository,
                0);
            // Each Value must be an integer in invariant format, or int.Parse throws. A null
            // selectedIterationIds throws here. Ids that match no iteration are ignored.
            iterations.ForEach(i => i.Selected = selectedIterationIds.Contains(int.Parse(i.Value, CultureInfo.InvariantCulture)));

            // The widget size editor does not allow the chart below 2 by 2.
            return new VelocityChartEditorViewModel
            {
                Projects = ProjectsHelper.ConvertProjectsToSelectListItems(
                    tfsWebContext,
                    this.projectRepository,
                    selectedProject),
                Teams = TeamsHelper.ConvertTeamsToSelectListItems(this.teamConfigurationService, tfsProject, selectedTeam),
                Iterations = iterations,
                Areas =
                    AreasHelper.ConvertAreasToSelectListItems(
                        project,
                        selectedTeam,
                        ignoreTeamClassification,
                        this.areaRepository,
                        selectedAreaId),
                SelectedProject = selectedProject,
                SelectedTeam = selectedTeam,
                IgnoreTeamClassification = ignoreTeamClassification,
                WidgetSizeEditorViewModel = new WidgetSizeEditorViewModel
                {
                    MinHeight = 2,
                    MinWidth = 2
                }
            };
        }
    }
}
