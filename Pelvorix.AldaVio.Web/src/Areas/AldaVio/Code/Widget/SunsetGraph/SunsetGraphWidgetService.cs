/*
 * Serves the SunsetGraph dashboard widget, which is bound to a root iteration and one area. The
 * settings supply the project, team, classification flag and both ids, which are kept as strings;
 * AdjustConfiguration swaps each id for the one VerifyBacklog or ValidateArea returns.
 * GetViewModel parses both ids, builds planned-backlog points from the SunsetGraph service, loads
 * the matching backlog and area, and hands all three to the SunsetGraph presenter. The editor
 * reuses the burndown editor presenter with both reference slots set to 0.
 */
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.SunsetGraph;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using System;
using System.Collections.Generic;
using System.Web;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.SunsetGraph
{
	public class SunsetGraphWidgetService : WidgetService<Pelvorix.AldaVio.Core.Widget.WidgetConfiguration>
	{
		private readonly IBacklogService backlogService;

		private readonly IAreaRepository areaRepository; 

		private readonly IBurndownEditorPresenter burndownEditorPresenter;

		private readonly IBacklogRepository backlogRepository;

		private readonly ISunsetGraphService sunsetGraphService;
		private readonly ISunsetGraphPresenter sunsetGraphPresenter;

		public SunsetGraphWidgetService( IProjectDao projectDao, 
								IWidgetConfigurationStore widgetConfigurationStore, 
								IBacklogService backlogService,
								IAreaRepository areaRepository,
								IBurndownEditorPresenter burndownEditorPresenter,
								IBacklogRepository backlogRepository,
								ISunsetGraphService sunsetGraphService,
								ISunsetGraphPresenter sunsetGraphPresenter)
			: base(projectDao, widgetConfigurationStore)
		{
			this.backlogService = backlogService;
			this.areaRepository = areaRepository;
			this.burndownEditorPresenter = burndownEditorPresenter;
			this.backlogRepository = backlogRepository;
			this.sunsetGraphService = sunsetGraphService;
			this.sunsetGraphPresenter = sunsetGraphPresenter;

			this.WidgetTypeName = "SunsetGraph";
		}

		public object GetEditorViewModel( WidgetConfiguration widgetConfiguration, Microsoft.TeamFoundation.Server.WebAccess.TfsWebContext tfsWebContext)
		{
			// The burndown editor presenter takes a reference iteration and area in its last two
			// arguments, the slots where the story point burndown widget passes its reference ids;
			// this widget passes 0 for both and returns the result as object.
			BurndownEditorViewModel editorViewModel = burndownEditorPresenter.GetBurndownEditorViewModel( tfsWebContext, widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.IterationId ), Convert.ToInt32( widgetConfiguration.AreaId ), 0, 0 );
			return editorViewModel;
		}

		protected override WidgetConfiguration BuildConfigurationFromSettings( string widgetId, string dashboardName, IApplicationContext applicationContext)
		{
			IDashboardWidgetSettings widgetSetttings = applicationContext.DashboardSettings.GetWidgetSettings( widgetId );			
			WidgetConfiguration widgetConfiguration = new WidgetConfiguration 
											{
												Project = widgetSetttings.GetSunsetGraphProject( dashboardName, applicationContext.Project.CurrentProject.Name),
												Team = widgetSetttings.GetSunsetGraphTeam( dashboardName ),
												IgnoreTeamClassification = widgetSetttings.GetSunsetGraphIgnoreTeamClassification( dashboardName ),
												IterationId = widgetSetttings.GetSunsetGraphRootIterationId( dashboardName ).ToString(),
												AreaId = widgetSetttings.GetSunsetGraphAreaId( dashboardName ).ToString()
											};

			return widgetConfiguration;
		}

		public override WidgetConfiguration AdjustConfiguration(WidgetConfiguration widgetConfiguration)
		{
			widgetConfiguration.IterationId = backlogService.VerifyBacklog( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.IterationId ) ).ToString();
			// Both ids go from string to int and back, e.g. AreaId "8" is validated as 8, and the
			// same object is changed in place and returned.
			widgetConfiguration.AreaId = areaRepository.ValidateArea( widgetConfiguration.Project,  widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.AreaId ) ).ToString();

			return widgetConfiguration;
		}

		public Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard.SunsetGraphViewModel GetViewModel(WidgetConfiguration widgetConfiguration)
		{
			// Both ids are parsed as stored, so a null id becomes 0 and non-numeric text throws
			// FormatException before any service is called.
			int referenceIterationId = Convert.ToInt32( widgetConfiguration.IterationId );
			int referenceAreaId = Convert.ToInt32( widgetConfiguration.AreaId );

			IList<SunsetGraphPlannedBacklogPoint> pointList = sunsetGraphService.BuildPointList( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, referenceIterationId, referenceAreaId );
			Backlog referenceBacklog = backlogRepository.GetBacklog( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, referenceIterationId );
			// The backlog and the area are loaded with the same ids as the point list, so the
			// presenter receives the objects matching the plotted points.
			Area referenceArea = areaRepository.FindById( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, referenceAreaId );
			// The List constructor copies the elements of pointList, so the presenter gets its own
			// list and adding or removing items in it leaves the service's list unchanged.
			SunsetGraphViewModel model = sunsetGraphPresenter.GetSunsetGraphViewModel( new List<SunsetGraphPlannedBacklogPoint>( pointList ), referenceBacklog, referenceArea );

			return model;
		}
	}
}
