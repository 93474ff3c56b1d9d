/*
 * Serves the velocity chart dashboard widget. It builds the widget's configuration from saved
 * dashboard settings, corrects the stored area, and produces the editor and display view models.
 * The configuration keeps the selected iterations as comma-separated text and the area id as a
 * string. Each method turns these into ints before calling the area repository, the chart service
 * or the presenters. Project data access and configuration storage are passed to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.VelocityChart;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.VelocityChart
{
    public class VelocityChartWidgetService : WidgetService<VelocityChartConfiguration>
    {
        private readonly IAreaRepository areaRepository;
        private readonly IVelocityChartEditorPresenter velocityChartEditorPresenter;
        private readonly IVelocityChartPresenter velocityChartPresenter;
        private readonly IVelocityChartService velocityChartService;

        public VelocityChartWidgetService(IProjectDao projectDao, IWidgetConfigurationStore widgetConfigurationStore,
            IAreaRepository areaRepository, IVelocityChartService velocityChartService,
            IVelocityChartPresenter velocityChartPresenter,
            IVelocityChartEditorPresenter velocityChartEditorPresenter) : base(projectDao, widgetConfigurationStore)
        {
            this.areaRepository = areaRepository;
            this.velocityChartService = velocityChartService;
            this.velocityChartPresenter = velocityChartPresenter;
            this.velocityChartEditorPresenter = velocityChartEditorPresenter;
            // This name is assigned to the inherited WidgetTypeName property so the base class can
            // tell this widget type apart from the others.
            this.WidgetTypeName = "VelocityChart";
        }


        public VelocityChartEditorViewModel GetEditorViewModel(
            VelocityChartConfiguration widgetConfiguration, TfsWebContext tfsWebContext)
        {
            // The stored iteration text is parsed into ids so the editor presenter can mark them
            // as selected.
            var iterations = GetIterationList(widgetConfiguration);
            // Convert.ToInt32 turns a null AreaId into 0. An empty or non-numeric AreaId throws
            // FormatException.
            var editorViewModel = this.velocityChartEditorPresenter.GetEditorViewModel(tfsWebContext, widgetConfiguration.Project,
                widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, iterations, Convert.ToInt32(widgetConfiguration.AreaId));

            return editorViewModel;
        }

        protected override VelocityChartConfiguration BuildConfigurationFromSettings(string widgetId, string dashboardName, IApplicationContext applicationContext)
        {
            var widgetSettings = applicationContext.DashboardSettings.GetWidgetSettings(widgetId);
            // Iterations are joined with commas here, which is the same format GetIterationList
            // later splits. The selected area is stored as its string form, so ids 3 and 7 become
            // "3,7".
            var instance = new VelocityChartConfiguration
            {
                Project = widgetSettings.GetVelocityChartProject(dashboardName, applicationContext.Project.CurrentProject.Name),
                Team = widgetSettings.GetVelocityChartTeam(dashboardName, applicationContext.Project.ActiveTeam),
                IgnoreTeamClassification = widgetSettings.GetVelocityChartIgnoreTeamClassification(dashboardName),
                Iterations = string.Join(",", widgetSettings.GetVelocityChartSelectedIterations(dashboardName)),
                AreaId = widgetSettings.GetVelocityChartSelectedArea(dashboardName).ToString()
            };
            return instance;
        }

        public override VelocityChartConfiguration AdjustConfiguration(VelocityChartConfiguration widgetConfiguration)
        {
            // The stored AreaId is replaced with whatever id ValidateArea returns for this
            // project, team and classification flag, so later reads use the corrected area.
            widgetConfiguration.AreaId = this.areaRepository.ValidateArea(
                widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification,
                Convert.ToInt32(widgetConfiguration.AreaId)).ToString();

            return widgetConfiguration;
        }

        public CategorizedChartViewModel GetViewModel(VelocityChartConfiguration widgetConfiguration)
        {
            // Parsed once here and reused for both the chart data query and the area lookup, so
            // the two always refer to the same area.
            var areaId = Convert.ToInt32(widgetConfiguration.AreaId);
            // Get the chart data
            var selectedIterations = GetIterationList(widgetConfiguration);
            var chartData = velocityChartService.GetChartData(widgetConfiguration.Project, widgetConfiguration.Team,
                widgetConfiguration.IgnoreTeamClassification, selectedIterations, areaId);

            // The area model is passed to the presenter with the chart data, which lets the view
            // show which area the figures cover.
            var areaModel = areaRepository.FindById(widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, areaId);

            // Build the view model
            var viewModel = velocityChartPresenter.GetViewModel(chartData, areaModel);
            return viewModel;
        }

        /// <summary>
        /// Parses the comma-separated iteration text into ids: "3,7,12" gives [3, 7, 12]. Null or
        /// empty text gives an empty list. An empty entry such as "3,,7", or a non-numeric entry,
        /// makes int.Parse throw FormatException.
        /// </summary>
        private static List<int> GetIterationList(VelocityChartConfiguration widgetConfiguration)
        {
            var selectedIterations = string.IsNullOrEmpty(widgetConfiguration.Iterations) ? new List<int>() : widgetConfiguration.Iterations.Split(',').Select(int.Parse).ToList();
            return selectedIterations;
        }
    }
}
