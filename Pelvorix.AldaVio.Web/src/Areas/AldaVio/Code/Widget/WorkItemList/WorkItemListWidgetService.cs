using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.WorkItemList
{
    /// <summary>
    /// Dashboard widget listing the completed and open work items of one iteration and area, with
    /// their effort.
    /// </summary>
    public class WorkItemListWidgetService : WidgetService<WidgetConfiguration>
    {
        private readonly IBacklogService backlogService;
        private readonly IAreaRepository areaRepository;
        private readonly IBacklogRepository backlogRepository;
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IWorkItemListWidgetPresenter workItemListWidgetPresenter;
        private readonly IBurndownEditorPresenter burndownEditorPresenter;

        public WorkItemListWidgetService(
            IProjectDao projectDao,
            IWidgetConfigurationStore widgetConfigurationStore,
            IBacklogService backlogService,
            IAreaRepository areaRepository,
            IBacklogRepository backlogRepository,
            IBacklogItemRepository backlogItemRepository,
            IWorkItemListWidgetPresenter workItemListWidgetPresenter,
            IBurndownEditorPresenter burndownEditorPresenter) : base(projectDao, widgetConfigurationStore)
        {
            this.backlogService = backlogService;
            this.areaRepository = areaRepository;
            this.backlogRepository = backlogRepository;
            this.backlogItemRepository = backlogItemRepository;
            this.workItemListWidgetPresenter = workItemListWidgetPresenter;
            this.burndownEditorPresenter = burndownEditorPresenter;
            // Names this widget type to the base class; saved settings are tied to this string.
            WidgetTypeName = "WorkItemList";
        }

        /// <summary>
        /// Same sprint and area editor as the sunset graph; there is no reference iteration or area,
        /// so both are passed as 0.
        /// </summary>
        public object GetEditorViewModel(WidgetConfiguration widgetConfiguration, TfsWebContext tfsWebContext)
        {
            return burndownEditorPresenter.GetBurndownEditorViewModel(tfsWebContext, widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32(widgetConfiguration.IterationId), Convert.ToInt32(widgetConfiguration.AreaId), 0, 0);
        }

        /// <summary>
        /// The project falls back to the current project's name when no setting exists.
        /// </summary>
        protected override WidgetConfiguration BuildConfigurationFromSettings(string widgetId, string dashboardName, IApplicationContext applicationContext)
        {
            var widgetSettings = applicationContext.DashboardSettings.GetWidgetSettings(widgetId);

            return new WidgetConfiguration
            {
                Project = widgetSettings.GetWorkItemListProject(dashboardName, applicationContext.Project.CurrentProject.Name),
                Team = widgetSettings.GetWorkItemListTeam(dashboardName),
                IgnoreTeamClassification = widgetSettings.GetWorkItemListIgnoreTeamClassification(dashboardName),
                IterationId = widgetSettings.GetWorkItemListIterationId(dashboardName).ToString(),
                AreaId = widgetSettings.GetWorkItemListAreaId(dashboardName).ToString()
            };
        }

        /// <summary>
        /// Replaces the saved iteration and area ids with the values returned by validation.
        /// </summary>
        public override WidgetConfiguration AdjustConfiguration(WidgetConfiguration widgetConfiguration)
        {
            widgetConfiguration.IterationId = backlogService.VerifyBacklog(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32(widgetConfiguration.IterationId)).ToString();
            widgetConfiguration.AreaId = areaRepository.ValidateArea(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32(widgetConfiguration.AreaId)).ToString();

            return widgetConfiguration;
        }

        /// <summary>
        /// The work items under the iteration and area; the widget keeps no team field value, so
        /// none narrows the list.
        /// </summary>
        public WorkItemListWidgetViewModel GetViewModel(WidgetConfiguration widgetConfiguration)
        {
            int iterationId = Convert.ToInt32(widgetConfiguration.IterationId);
            int areaId = Convert.ToInt32(widgetConfiguration.AreaId);

            var backlogItems = backlogItemRepository.GetBacklogItemsUnderBacklog(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification, iterationId, areaId, string.Empty, string.Empty);
            var backlog = backlogRepository.GetBacklog(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification, iterationId);
            var area = areaRepository.FindById(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification, areaId);

            return workItemListWidgetPresenter.GetWorkItemListWidgetViewModel(backlogItems, widgetConfiguration.Project,
                widgetConfiguration.Team, backlog, area);
        }
    }
}
