/*
 * Assembles the editor model for widgets that show a single iteration. It loads the project from
 * the repository by project and team and from the DAO by name, then builds the project, team and
 * iteration select lists through the shared helpers. The selected iteration id, the selections and
 * the classification flag are copied onto the model. The caller supplies the minimum height and
 * width, so each widget type using this editor can set its own size limits.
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

    public class SingleIterationEditorPresenter : ISingleIterationEditorPresenter
    {
        /// <summary>
        /// Source of iterations for IterationsHelper.
        /// </summary>
        private readonly IBacklogRepository backlogRepository;

        /// <summary>
        /// Loads the project for the iteration list and also feeds ProjectsHelper.
        /// </summary>
        private readonly IProjectRepository projectRepository;

        /// <summary>
        /// Supplies the project object TeamsHelper needs.
        /// </summary>
        private readonly IProjectDao projectDao;

        private readonly ITeamConfigurationService teamConfigurationService;

        /// <summary>
        /// Stores the collaborators without checks; a null one fails only when the view model is
        /// built.
        /// </summary>
        public SingleIterationEditorPresenter(
            IBacklogRepository backlogRepository,
            IProjectRepository projectRepository,
            IProjectDao projectDao,
            ITeamConfigurationService teamConfigurationService) 
        {
            this.backlogRepository = backlogRepository;
            this.projectRepository = projectRepository;
            this.projectDao = projectDao;
            this.teamConfigurationService = teamConfigurationService;
        }

        /// <summary>
        /// minHeight and minWidth are passed straight into WidgetSizeEditorViewModel without any
        /// range check.
        /// </summary>
        public SingleIterationEditorViewModel GetSingleIterationEditorViewModel(
            TfsWebContext tfsWebContext,
            string selectedProject, 
            string selectedTeam, 
            bool ignoreTeamClassification,
            int selectedIterationId,
            int minHeight,
            int minWidth)
        {
            // Keyed by both project and team, so the team choice can change which iterations are
            // offered.
            var project = this.projectRepository.GetProject(selectedProject, selectedTeam);
            // Looked up by name only; used just for the team list.
            var tfsProject = this.projectDao.GetProject(selectedProject);

            // ignoreTeamClassification goes to the iteration helper and is also stored on the
            // model so the editor can send it back.
            var viewModel = new SingleIterationEditorViewModel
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
                        selectedIterationId),
                SelectedProject = selectedProject,
                SelectedTeam = selectedTeam,
                SelectedIteration = selectedIterationId,
                IgnoreTeamClassification = ignoreTeamClassification,
                WidgetSizeEditorViewModel = new WidgetSizeEditorViewModel
                {
                    MinHeight = minHeight,
                    MinWidth = minWidth
                }
            };

            // Returns a new model on each call.
            return viewModel;
        }
    }
}
