/*
 * Serves the story point burndown dashboard widget. It reads the widget's project, team,
 * team-classification flag, current iteration and area, and a reference iteration and area from
 * the dashboard settings, then AdjustConfiguration checks all four ids against the backlog service
 * and the area repository. The current ids are kept as strings in the configuration and are parsed
 * with Convert.ToInt32 wherever an int is needed, while the reference ids stay ints. GetViewModel
 * uses either pair to load the backlog, the area and the burndown points and hands them to the
 * burndown presenter. GetEditorViewModel passes the whole configuration to the editor presenter.
 */
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.StoryPointBurndown;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using System;
using System.Web;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.StoryPointBurndown
{
	public class StoryPointBurndownWidgetService : WidgetService<StoryPointBurndownConfiguration>
	{
		private readonly IBacklogService backlogService;
		private readonly IAreaRepository areaRepository; 

		private readonly IStoryPointBurndownService storyPointBurndownService;
		private readonly IBurndownPresenter burndownPresenter;
		private readonly IBacklogRepository backlogRepository;
		private readonly IBurndownEditorPresenter burndownEditorPresenter;

		public StoryPointBurndownWidgetService( IBacklogService backlogService,
								IAreaRepository areaRepository,
								IStoryPointBurndownService storyPointBurndownService,
								IBurndownPresenter burndownPresenter,
								IBacklogRepository backlogRepository,
								IBurndownEditorPresenter burndownEditorPresenter, 
								IProjectDao projectDao, 
								IWidgetConfigurationStore widgetConfigurationStore)
			: base(projectDao, widgetConfigurationStore)
		{
			this.backlogService = backlogService;
			this.areaRepository = areaRepository;
			this.storyPointBurndownService = storyPointBurndownService;
			this.burndownPresenter = burndownPresenter;
			this.backlogRepository = backlogRepository;
			this.burndownEditorPresenter = burndownEditorPresenter;

			// Sets the inherited WidgetTypeName to the fixed key for this widget kind, matching
			// the StoryPointBurndown-specific settings getters used below.
			this.WidgetTypeName = "StoryPointBurndown";
		}

		public Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard.BurndownEditorViewModel GetEditorViewModel( StoryPointBurndownConfiguration widgetConfiguration, Microsoft.TeamFoundation.Server.WebAccess.TfsWebContext tfsWebContext)
		{
			// The current ids are parsed from their string form here, so a null string becomes 0
			// and non-numeric text throws FormatException; the reference ids are passed as stored.
			Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard.BurndownEditorViewModel editorViewModel = burndownEditorPresenter.GetBurndownEditorViewModel( tfsWebContext, widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.IterationId ), Convert.ToInt32( widgetConfiguration.AreaId ), widgetConfiguration.ReferenceIterationId, widgetConfiguration.ReferenceAreaId );
			return editorViewModel;
		}

		protected override StoryPointBurndownConfiguration BuildConfigurationFromSettings( string widgetId, string dashboardName, IApplicationContext applicationContext)
		{
			// The widget id selects the settings and dashboardName goes to every getter; the
			// project and team getters also receive the current project name and active team from
			// the application context.
			IDashboardWidgetSettings widgetSetttings = applicationContext.DashboardSettings.GetWidgetSettings( widgetId );			
			StoryPointBurndownConfiguration widgetConfiguration = new StoryPointBurndownConfiguration 
											{
												Project = widgetSetttings.GetStoryPointBurndownProject( dashboardName, applicationContext.Project.CurrentProject.Name),
												Team = widgetSetttings.GetStoryPointBurndownTeam( dashboardName, applicationContext.Project.ActiveTeam),
												IgnoreTeamClassification = widgetSetttings.GetStoryPointBurndownIgnoreTeamClassification( dashboardName ),
												IterationId = widgetSetttings.GetStoryPointBurndownIterationId( dashboardName ).ToString(),
												AreaId = widgetSetttings.GetStoryPointBurndownAreaId( dashboardName ).ToString(),
												ReferenceIterationId = widgetSetttings.GetStoryPointBurndownPreviousIterationId( dashboardName ),
												ReferenceAreaId = widgetSetttings.GetStoryPointBurndownPreviousAreaId( dashboardName )
											};

			return widgetConfiguration;
		}

		public override StoryPointBurndownConfiguration AdjustConfiguration(StoryPointBurndownConfiguration widgetConfiguration)
		{
			// Each id is replaced by what VerifyBacklog or ValidateArea returns for the same
			// project, team and flag, so the passed object is changed in place and also returned;
			// the four calls write separate properties and read none of them back, so their order
			// has no effect.
			widgetConfiguration.ReferenceIterationId = backlogService.VerifyBacklog( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, widgetConfiguration.ReferenceIterationId );
			widgetConfiguration.ReferenceAreaId = areaRepository.ValidateArea( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, widgetConfiguration.ReferenceAreaId );

			// The current ids go from string to int for the check and back to string, e.g.
			// IterationId "42" is verified as 42 and the returned id is stored as text.
			widgetConfiguration.IterationId = backlogService.VerifyBacklog( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.IterationId ) ).ToString();
			widgetConfiguration.AreaId = areaRepository.ValidateArea( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.AreaId ) ).ToString();

			return widgetConfiguration;
		}

		public Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard.CategorizedChartViewModel GetViewModel(bool previous, StoryPointBurndownConfiguration widgetConfiguration)
		{
			int iterationId;
			int areaId;

			// previous picks the stored reference pair; otherwise the current ids are parsed, e.g.
			// IterationId "17" and AreaId "5" give 17 and 5.
			if ( previous )
			{
				iterationId = widgetConfiguration.ReferenceIterationId;
				areaId = widgetConfiguration.ReferenceAreaId; 
			}
			else
			{
				iterationId = Convert.ToInt32(widgetConfiguration.IterationId);
				areaId = Convert.ToInt32(widgetConfiguration.AreaId);
			}

			// The backlog and the area are loaded with the same two ids as the burndown points, so
			// the presenter receives the objects that match the plotted data.
			Backlog backlog = backlogRepository.GetBacklog(widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, iterationId);
			Area area = areaRepository.FindById(widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, areaId);

			CategorizedChartData points = storyPointBurndownService.GetStoryPointBurndownPoints(widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, iterationId, areaId);
			CategorizedChartViewModel model = burndownPresenter.GetPointsBurndownViewModel( points, backlog, area );

			return model;
		}
	}
}
