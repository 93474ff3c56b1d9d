/*
 * Assembles the top-level fast track page model from several sub-presenters. It first reads the
 * current project from the application context. It then loads that project's backlog for the
 * context's iteration id and the area for the context's area id, because the sprint goal part
 * needs both. The other parts (item configuration, user settings, toolbar, custom selection and
 * licensing) each come from their own presenter. Licensing is the only one of these given an
 * argument, a fixed identifier string. All data is read from the injected context and repositories
 * at call time, and nothing is kept between calls.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
    public class FastTrackPresenter : IFastTrackPresenter
    {
        private readonly IApplicationContext applicationContext;
        private readonly IBacklogItemConfigurationPresenter backlogItemConfigurationPresenter;
        private readonly IUserSettingsPresenter userSettingsPresenter;
        private readonly ILicensingPresenter licensingPresenter;
        private readonly ISprintGoalPresenter sprintGoalPresenter;
        private readonly IBacklogRepository backlogRepository;
        private readonly IAreaRepository areaRepository;
        private readonly IToolbarPresenter toolbarPresenter;
        private readonly ICustomSelectionPresenter customSelectionPresenter;

        public FastTrackPresenter(IBacklogItemConfigurationPresenter backlogItemConfigurationPresenter, IUserSettingsPresenter userSettingsPresenter,
                                  ILicensingPresenter licensingPresenter, ISprintGoalPresenter sprintGoalPresenter, IApplicationContext applicationContext,
                                  IBacklogRepository backlogRepository, IAreaRepository areaRepository, IToolbarPresenter toolbarPresenter, ICustomSelectionPresenter customSelectionPresenter) {
            this.backlogItemConfigurationPresenter = backlogItemConfigurationPresenter;
            this.userSettingsPresenter = userSettingsPresenter;
            this.licensingPresenter = licensingPresenter;
            this.sprintGoalPresenter = sprintGoalPresenter;
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.areaRepository = areaRepository;
            this.toolbarPresenter = toolbarPresenter;
            this.customSelectionPresenter = customSelectionPresenter;
        }

        public FastTrackViewModel GetFastTrackViewModel()
        {
            // The project is read once here for the repositories, but the sprint goal call reads
            // CurrentProject from the context again.
            var project = applicationContext.Project.CurrentProject;

            // The backlog loaded here is used only by the sprint goal view model.
            var backlog = backlogRepository.GetBacklog(project, applicationContext.Project.IterationId, true);
            // The area is looked up by both project id and the context's area id, and it too is
            // used only for the sprint goal.
            var area = areaRepository.FindById(project.Id, applicationContext.Project.AreaId);

            // The order of the object initializer sets the order of the presenter calls:
            // configuration, user settings, toolbar, custom selection, licensing, then sprint
            // goal.
            var viewModel = new FastTrackViewModel {
                BacklogItemConfiguration = backlogItemConfigurationPresenter.GetBacklogItemConfiguration(),
                UserSettings = userSettingsPresenter.GetUserSettingsViewModel(),
                ToolbarViewModel = toolbarPresenter.GetToolbarViewModel(),
                CustomSelectionViewModel = customSelectionPresenter.GetCustomSelectionViewModel(),
                LicensingViewModel = licensingPresenter.GetLicensingViewModel("{91409993-41D6-438F-AC01-54726BC4261A}"),
                SprintGoalViewModel = sprintGoalPresenter.GetSprintGoalViewModel(applicationContext.Project.CurrentProject, backlog, area)
            };

            return viewModel;
        }
    }
}
