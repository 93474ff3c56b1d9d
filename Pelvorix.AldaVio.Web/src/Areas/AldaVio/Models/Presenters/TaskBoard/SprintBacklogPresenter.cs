/*
 * Builds the task board page model for the current project. It reads the current project,
 * iteration id and area id from the shared application context. It loads that iteration's backlog
 * and the area through repositories. Each part of the view model is then filled by a dedicated
 * presenter, and only the sprint goal presenter receives the loaded backlog and area.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
    using Domain.Models.Context;
    using Domain.Repositories;
    using ProductBacklog;
    using Shared;
    using ViewModels.TaskBoard;

    public class SprintBacklogPresenter : ISprintBacklogPresenter
    {
        private readonly IApplicationContext applicationContext;

        private readonly IBacklogItemConfigurationPresenter backlogItemConfigurationPresenter;

        private readonly IUserSettingsPresenter userSettingsPresenter;

        private readonly ILicensingPresenter licensingPresenter;

        private readonly Shared.IToolbarPresenter toolbarPresenter;

        private readonly ISprintGoalPresenter sprintGoalPresenter;

        private readonly IBacklogRepository backlogRepository;

        private readonly IAreaRepository areaRepository;

        /// <summary>
        /// Collaborators are only stored here, and no work happens until GetTaskBoardViewModel is
        /// called.
        /// </summary>
        public SprintBacklogPresenter(
            IBacklogItemConfigurationPresenter backlogItemConfigurationPresenter,
            IUserSettingsPresenter userSettingsPresenter,
            ILicensingPresenter licensingPresenter,
            Shared.IToolbarPresenter toolbarPresenter,
            ISprintGoalPresenter sprintGoalPresenter,
            IApplicationContext applicationContext,
            IBacklogRepository backlogRepository,
            IAreaRepository areaRepository)
        {
            this.backlogItemConfigurationPresenter = backlogItemConfigurationPresenter;
            this.userSettingsPresenter = userSettingsPresenter;
            this.licensingPresenter = licensingPresenter;
            this.toolbarPresenter = toolbarPresenter;
            this.sprintGoalPresenter = sprintGoalPresenter;
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
        }

        /// <summary>
        /// Each call builds a new view model from fresh repository reads, and nothing is cached
        /// between requests.
        /// </summary>
        public TaskBoardViewModel GetTaskBoardViewModel()
        {
            // The project is read once and reused for both the backlog and area lookups, while the
            // sprint goal call below reads CurrentProject from the context again.
            var project = applicationContext.Project.CurrentProject;
            // The final argument asks for the backlog including children, which the sprint goal
            // presenter receives.
            var backlog = backlogRepository.GetBacklog(project, applicationContext.Project.IterationId, true);
            // The area is found by the project id together with the context's area id, and the
            // result is passed only to the sprint goal presenter.
            var area = areaRepository.FindById(project.Id, applicationContext.Project.AreaId);

            // All view-model parts are computed eagerly, so each presenter runs on every task
            // board request.
            var viewModel = new TaskBoardViewModel
            {
                BacklogItemConfiguration = backlogItemConfigurationPresenter.GetBacklogItemConfiguration(),
                UserSettings = userSettingsPresenter.GetUserSettingsViewModel(),
                ToolbarViewModel = toolbarPresenter.GetToolbarViewModel(),
                LicensingViewModel = licensingPresenter.GetLicensingViewModel("{3A7B4F08-E8B6-4484-AE52-596BD51EFA83}"),
                SprintGoalViewModel = sprintGoalPresenter.GetSprintGoalViewModel(applicationContext.Project.CurrentProject, backlog, area),
            };

            return viewModel;
        }
    }
}
