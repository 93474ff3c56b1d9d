/*
 * Serves the SunsetCCF dashboard widget, which is bound to one root iteration and no area. The
 * settings give the project, team, team-classification flag and root iteration id; the id is
 * stored as a string, and AdjustConfiguration replaces it with the id VerifyBacklog returns.
 * GetViewModel parses it back, builds the point list from the SunsetCCF service, loads the
 * matching backlog and passes both to the SunsetCCF presenter. GetEditorViewModel feeds the same
 * id to the single-iteration editor presenter.
 */
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.SunsetGraph;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using System;
using System.Collections.Generic;
using System.Web;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.SunsetCCF
{
	/// <summary>
	/// Uses the plain WidgetConfiguration because the code here reads only the project, team, flag
	/// and iteration id.
	/// </summary>
	public class SunsetCCFWidgetService : WidgetService<Pelvorix.AldaVio.Core.Widget.WidgetConfiguration>
	{
		private readonly IBacklogRepository backlogRepository;		

		private readonly IBacklogService backlogService;
		private readonly ISingleIterationEditorPresenter singleIterationEditorPresenter;

		private readonly ISunsetCCFService sunsetCCFService;
		private readonly ISunsetCCFPresenter sunsetCCFPresenter;

		public SunsetCCFWidgetService( IProjectDao projectDao, 
								IWidgetConfigurationStore widgetConfigurationStore, 
								IBacklogService backlogService,
								ISingleIterationEditorPresenter singleIterationEditorPresenter,
								ISunsetCCFPresenter sunsetCCFPresenter,
								ISunsetCCFService sunsetCCFService,
								IBacklogRepository backlogRepository)
			: base(projectDao, widgetConfigurationStore)
		{
			this.backlogRepository = backlogRepository;
			this.backlogService = backlogService;
			this.singleIterationEditorPresenter = singleIterationEditorPresenter;
			this.sunsetCCFPresenter = sunsetCCFPresenter;
			this.sunsetCCFService = sunsetCCFService;

			this.WidgetTypeName = "SunsetCCF";
		}

		public object GetEditorViewModel( WidgetConfiguration widgetConfiguration, Microsoft.TeamFoundation.Server.WebAccess.TfsWebContext tfsWebContext)
		{
			// The method returns object although the value is a SingleIterationEditorViewModel;
			// the two trailing arguments are fixed constants passed unchanged on every call.
			Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard.SingleIterationEditorViewModel editorViewModel = singleIterationEditorPresenter.GetSingleIterationEditorViewModel( tfsWebContext, widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.IterationId ), 2, 2 );
			return editorViewModel;
		}

		protected override WidgetConfiguration BuildConfigurationFromSettings( string widgetId, string dashboardName, IApplicationContext applicationContext)
		{
			IDashboardWidgetSettings widgetSetttings = applicationContext.DashboardSettings.GetWidgetSettings( widgetId );			
			// Only these four properties are set, so any other configuration field keeps the value
			// the WidgetConfiguration constructor gives it.
			WidgetConfiguration widgetConfiguration = new WidgetConfiguration 
											{
												Project = widgetSetttings.GetSunsetCCFProject( dashboardName, applicationContext.Project.CurrentProject.Name),
												Team = widgetSetttings.GetSunsetCCFTeam( dashboardName, applicationContext.Project.ActiveTeam),
												IgnoreTeamClassification = widgetSetttings.GetSunsetCCFIgnoreTeamClassification( dashboardName ),
												IterationId = widgetSetttings.GetSunsetCCFRootIterationId( dashboardName ).ToString()
											};

			return widgetConfiguration;
		}

		public override WidgetConfiguration AdjustConfiguration(WidgetConfiguration widgetConfiguration)
		{
			// The id is parsed from its string, checked and written back as a string, e.g. "30" is
			// verified as 30; the same object is changed and returned.
			widgetConfiguration.IterationId = backlogService.VerifyBacklog( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.IterationId ) ).ToString();

			return widgetConfiguration;
		}

		public Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard.SunsetCCFViewModel GetViewModel(WidgetConfiguration widgetConfiguration)
		{
			// Convert.ToInt32 gives 0 for a null IterationId and throws FormatException on
			// non-numeric text, and it parses whatever is stored, whether or not
			// AdjustConfiguration has run.
			int referenceIterationId = Convert.ToInt32( widgetConfiguration.IterationId );

			IList<SunsetCCFPoint> pointList = sunsetCCFService.BuildPointList( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, referenceIterationId );
			// The backlog is loaded with the same id as the point list, so the presenter gets the
			// backlog those points belong to.
			Backlog referenceBacklog = backlogRepository.GetBacklog( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, referenceIterationId );
			Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard.SunsetCCFViewModel model = sunsetCCFPresenter.GetSunsetCCFViewModel( pointList, referenceBacklog );

			return model;
		}
	}
}
