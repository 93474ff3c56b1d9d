/*
 * Serves the hour burndown dashboard widget, whose configuration carries two iteration and area
 * pairs: the current pair stored as strings and a reference pair stored as ints. Settings are read
 * into a configuration, AdjustConfiguration checks both pairs against the project, team and
 * classification flag, and GetViewModel draws the burndown for whichever pair the caller selects,
 * while GetEditorViewModel passes both pairs to the editor presenter.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.HourBurndown;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.HourBurndown
{
    public class HourBurndownWidgetService : WidgetService<HourBurndownConfiguration>
    {
        private readonly IBacklogService backlogService;
        private readonly IAreaRepository areaRepository;
        private readonly IHourBurndownService hourBurndownService;
        private readonly IBurndownPresenter burndownPresenter;
        private readonly IBacklogRepository backlogRepository;
        private readonly IBurndownEditorPresenter burndownEditorPresenter;

        public HourBurndownWidgetService(
            IBacklogService backlogService,
            IAreaRepository areaRepository,
            IHourBurndownService hourBurndownService,
            IBurndownPresenter burndownPresenter,
            IBacklogRepository backlogRepository,
            IBurndownEditorPresenter burndownEditorPresenter,
            IProjectDao projectDao,
            IWidgetConfigurationStore widgetConfigurationStore) : base(projectDao, widgetConfigurationStore)
        {
            this.backlogService = backlogService;
            this.areaRepository = areaRepository;
            this.hourBurndownService = hourBurndownService;
            this.burndownPresenter = burndownPresenter;
            this.backlogRepository = backlogRepository;
            this.burndownEditorPresenter = burndownEditorPresenter;
            // Fixes the widget type name for every instance of this service.
            WidgetTypeName = "HourBurndown";
        }

        public BurndownEditorViewModel GetEditorViewModel(HourBurndownConfiguration widgetConfiguration, TfsWebContext tfsWebContext)
        {
            // The current ids are converted from text with Convert.ToInt32, so a null id becomes
            // 0; the reference ids go through as ints.
            var hourBurndownEditorViewModel = burndownEditorPresenter.GetBurndownEditorViewModel(
                tfsWebContext,
                widgetConfiguration.Project,
                widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                Convert.ToInt32(widgetConfiguration.IterationId),
                Convert.ToInt32(widgetConfiguration.AreaId),
                    widgetConfiguration.ReferenceIterationId, 
                widgetConfiguration.ReferenceAreaId);

            return hourBurndownEditorViewModel;
        }

        protected override HourBurndownConfiguration BuildConfigurationFromSettings(string widgetId, string dashboardName,
            IApplicationContext applicationContext)
        {
            // Each getter is keyed by dashboard name; the project and team getters also receive
            // the current project's name and active team.
            var dashboardWidgetSettings = applicationContext.DashboardSettings.GetWidgetSettings(widgetId);

            // The reference pair is read from the settings' previous iteration and area entries
            // and kept as ints, while the current pair is converted to text with ToString.
            var hourBurndownWidgetConfiguration = new HourBurndownConfiguration
            {
                Project = dashboardWidgetSettings.GetHourBurndownProject(dashboardName, applicationContext.Project.CurrentProject.Name),
                Team = dashboardWidgetSettings.GetHourBurndownTeam(dashboardName, applicationContext.Project.ActiveTeam),
                IgnoreTeamClassification = dashboardWidgetSettings.GetHourBurndownIgnoreTeamClassification(dashboardName),
                IterationId = dashboardWidgetSettings.GetHourBurndownIterationId(dashboardName).ToString(),
                AreaId = dashboardWidgetSettings.GetHourBurndownAreaId(dashboardName).ToString(),
                ReferenceIterationId = dashboardWidgetSettings.GetHourBurndownPreviousIterationId(dashboardName),
                ReferenceAreaId = dashboardWidgetSettings.GetHourBurndownPreviousAreaId(dashboardName)
            };

            return hourBurndownWidgetConfiguration;
        }


        public override HourBurndownConfiguration AdjustConfiguration(HourBurndownConfiguration widgetConfiguration)
        {
            // The reference pair is checked first, then the current pair; each iteration goes
            // through VerifyBacklog and each area through ValidateArea, and every returned value
            // overwrites the stored one on the same instance that is returned.
            widgetConfiguration.ReferenceIterationId = backlogService.VerifyBacklog(
                widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification, widgetConfiguration.ReferenceIterationId);

            widgetConfiguration.ReferenceAreaId = areaRepository.ValidateArea(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                widgetConfiguration.ReferenceAreaId);

            // For the current pair the text is parsed, checked and written back as text, e.g. "57"
            // is verified as 57 and the result is stored as a string again.
            widgetConfiguration.IterationId = backlogService.VerifyBacklog(
                widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32(widgetConfiguration.IterationId)).ToString();

            widgetConfiguration.AreaId = areaRepository.ValidateArea(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                Convert.ToInt32(widgetConfiguration.AreaId)).ToString();

            return widgetConfiguration;
        }


        /// <summary>
        /// previous chooses the pair: true takes ReferenceIterationId and ReferenceAreaId as they
        /// are, false parses IterationId and AreaId, e.g. "57" and "12" give 57 and 12. The same
        /// pair then drives all three lookups, so backlog, area and points agree.
        /// </summary>
        public CategorizedChartViewModel GetViewModel(bool previous, HourBurndownConfiguration widgetConfiguration)
        {
            int iterationId, areaId;

            if (previous)
            {
                iterationId = widgetConfiguration.ReferenceIterationId;
                areaId = widgetConfiguration.ReferenceAreaId;
            }

            else
            {
                iterationId = Convert.ToInt32(widgetConfiguration.IterationId);
                areaId = Convert.ToInt32(widgetConfiguration.AreaId);
            }

            var backlog = backlogRepository.GetBacklog(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                iterationId);

            var area = areaRepository.FindById(widgetConfiguration.Project,
                widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, areaId);

            // The points are requested for the chosen iteration and area together, and the
            // presenter combines them with the backlog and area objects found above.
            var hourBurndown = hourBurndownService.GetHourBurndownPoints(
                widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification,
                iterationId, areaId);

            return burndownPresenter.GetHourBurndownViewModel(hourBurndown, backlog, area);
        }
    }
}
