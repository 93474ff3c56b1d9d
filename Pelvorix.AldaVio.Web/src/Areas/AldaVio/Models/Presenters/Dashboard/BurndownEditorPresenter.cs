/*
 * Assembles the editor model for the burndown widget. It loads the project twice: the repository
 * version, keyed by project and team, drives the iteration and area lists, and the DAO version,
 * keyed by project name only, drives the team list. It then hands these and the injected
 * repositories to the Projects, Teams, Iterations and Areas helpers. The current iteration and
 * area ids go to those helpers and become the defaults, and the previous ids are stored as the
 * reference iteration and area. Unlike SingleIterationEditorPresenter, which takes its minimum
 * size from the caller, this editor always uses a fixed 2 by 2 minimum.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    using global::Pelvorix.AldaVio.Domain.Daos;
    using global::Pelvorix.AldaVio.Domain.Repositories;
    using global::Pelvorix.AldaVio.Domain.Services.Team;
    using global::Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers;
    using global::Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

    using Microsoft.TeamFoundation.Server.WebAccess;

    public class BurndownEditorPresenter : IBurndownEditorPresenter
    {
        /// <summary>
        /// Serves two purposes: it loads the project for the iteration and area lists, and it is
        /// passed to ProjectsHelper to build the project list.
        /// </summary>
        private readonly IProjectRepository projectRepository;

        /// <summary>
        /// Gives the project object that TeamsHelper needs to list teams.
        /// </summary>
        private readonly IProjectDao projectDao;

        /// <summary>
        /// Passed to TeamsHelper together with the DAO project.
        /// </summary>
        private readonly ITeamConfigurationService teamConfigurationService;

        /// <summary>
        /// Source of iterations for IterationsHelper.
        /// </summary>
        private readonly IBacklogRepository backlogRepository;

        /// <summary>
        /// Source of areas for AreasHelper.
        /// </summary>
        private readonly IAreaRepository areaRepository;

        /// <summary>
        /// The parameter order differs from the field order, so any hand-written construction must
        /// match the parameter names and not the field layout.
        /// </summary>
        public BurndownEditorPresenter(
            IProjectRepository projectRepository,
            IBacklogRepository backlogRepository,
            IAreaRepository areaRepository,
            ITeamConfigurationService teamConfigurationService,
            IProjectDao projectDao)
        {
            // Stores the injected collaborators without checks; a null one fails only when
            // GetBurndownEditorViewModel uses it.
            this.projectRepository = projectRepository;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
            this.teamConfigurationService = teamConfigurationService;
            this.projectDao = projectDao;
        }

        /// <summary>
        /// Current ids are the editor defaults and previous ids are the reference values.
        /// ignoreTeamClassification is passed to both the iteration and area helpers and also
        /// stored on the model, so the editor can send it back.
        /// </summary>
        public BurndownEditorViewModel GetBurndownEditorViewModel(
            TfsWebContext tfsWebContext,
            string selectedProject, 
            string selectedTeam, 
            bool ignoreTeamClassification,
            int currentIterationId, 
            int currentAreaId, 
            int previousIterationId, 
            int previousAreaId)
        {
            // Both selectedProject and selectedTeam key this lookup, so changing the team can
            // change the project object the iteration and area lists come from.
            var project = this.projectRepository.GetProject(selectedProject, selectedTeam);
            // Looked up by name alone; used only for the team list.
            var tfsProject = this.projectDao.GetProject(selectedProject);

            // Builds the four select lists through the helpers, then copies the selections and ids
            // into the model unchanged.
            var viewModel =
                new BurndownEditorViewModel
                {
                    Projects = ProjectsHelper.ConvertProjectsToSelectListItems(
                        tfsWebContext, 
                        this.projectRepository, 
                        selectedProject),
                    Teams = TeamsHelper.ConvertTeamsToSelectListItems(this.teamConfigurationService, tfsProject, selectedTeam),
                    Iterations =
                        IterationsHelper.ConvertBacklogsToSelectListItems(
                            project, 
                            selectedTeam, 
                            ignoreTeamClassification,
                            this.backlogRepository,
                            currentIterationId),
                    Areas =
                        AreasHelper.ConvertAreasToSelectListItems(
                            project,
                            selectedTeam,
                            ignoreTeamClassification,
                            this.areaRepository,
                            currentAreaId),
                    SelectedProject = selectedProject,
                    SelectedTeam = selectedTeam,
                    DefaultIteration = currentIterationId,
                    DefaultArea = currentAreaId,
                    ReferenceIteration = previousIterationId,
                    ReferenceArea = previousAreaId,
                    IgnoreTeamClassification = ignoreTeamClassification,
                    WidgetSizeEditorViewModel = new WidgetSizeEditorViewModel
                    {
                        MinHeight = 2,
                        MinWidth = 2
                    }
                };

            // Returns a new model on every call.
            return viewModel;
        }
    }
}
