/*
 * Builds the earned-value sunset chart widget for a dashboard from a saved project, team,
 * classification flag and root iteration id. The configuration keeps the iteration id as a string,
 * and each method turns it into an int with Convert.ToInt32, so a null id becomes 0 and
 * non-numeric text throws FormatException. AdjustConfiguration replaces the id with the value that
 * backlog validation returns. GetViewModel then uses that one id to fetch both the graph data and
 * the backlog and hands them to the presenter.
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
using System.Web;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget.SunsetEVM
{
	/// <summary>
	/// Widget service for the earned-value sunset chart. It tracks only an iteration and has no
	/// area.
	/// </summary>
	public class SunsetEVMWidgetService : WidgetService<Pelvorix.AldaVio.Core.Widget.WidgetConfiguration>
	{
		/// <summary>
		/// Used only by AdjustConfiguration to validate the saved root iteration id.
		/// </summary>
		private readonly IBacklogService backlogService;

		/// <summary>
		/// Fetches the backlog shown alongside the graph, looked up with the same iteration id as
		/// the graph data.
		/// </summary>
		private readonly IBacklogRepository backlogRepository;
		private readonly ISingleIterationEditorPresenter singleIterationEditorPresenter;

		/// <summary>
		/// Builds the earned-value graph data for one project, team, flag and iteration.
		/// </summary>
		private readonly ISunsetEVMGraphService sunsetEVMGraphService;
		/// <summary>
		/// Combines the graph model and the backlog into the view model returned by GetViewModel.
		/// </summary>
		private readonly ISunsetEVMPresenter sunsetEVMPresenter;

		public SunsetEVMWidgetService( IProjectDao projectDao, 
								IWidgetConfigurationStore widgetConfigurationStore, 
								IBacklogService backlogService,
								IBacklogRepository backlogRepository,
								ISunsetEVMGraphService sunsetEVMGraphService,
								ISunsetEVMPresenter sunsetEVMPresenter,
								ISingleIterationEditorPresenter singleIterationEditorPresenter )
			:base( projectDao, widgetConfigurationStore ) 
		{
			this.backlogRepository = backlogRepository;
			this.backlogService = backlogService;
			this.singleIterationEditorPresenter = singleIterationEditorPresenter;
			this.sunsetEVMGraphService = sunsetEVMGraphService;
			this.sunsetEVMPresenter = sunsetEVMPresenter;
		}

		/// <summary>
		/// Uses the single-iteration editor because this widget stores no area.
		/// </summary>
		public object GetEditorViewModel( WidgetConfiguration widgetConfiguration, Microsoft.TeamFoundation.Server.WebAccess.TfsWebContext tfsWebContext)
		{
			// The iteration id is converted here as well, so an unadjusted configuration reaches
			// the editor with the raw saved value.
			SingleIterationEditorViewModel editorViewModel = singleIterationEditorPresenter.GetSingleIterationEditorViewModel( tfsWebContext, widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.IterationId ), 2, 2 );
			return editorViewModel;
		}

		protected override WidgetConfiguration BuildConfigurationFromSettings( string widgetId, string dashboardName, IApplicationContext applicationContext)
		{
			// The settings object is looked up by widget id, and each getter below is also given
			// the dashboard name.
			IDashboardWidgetSettings widgetSetttings = applicationContext.DashboardSettings.GetWidgetSettings( widgetId );			
			// The current project name and the active team are passed to the project and team
			// getters along with the dashboard name. The iteration getter's result is stored as
			// text, so 42 is kept as "42".
			WidgetConfiguration widgetConfiguration = new WidgetConfiguration 
											{
												Project = widgetSetttings.GetSunsetEVMProject( dashboardName, applicationContext.Project.CurrentProject.Name),
												Team = widgetSetttings.GetSunsetEVMTeam( dashboardName, applicationContext.Project.ActiveTeam),
												IgnoreTeamClassification = widgetSetttings.GetSunsetEVMIgnoreTeamClassification( dashboardName ),
												IterationId = widgetSetttings.GetSunsetEVMRootIterationId( dashboardName ).ToString()
											};

			return widgetConfiguration;
		}

		/// <summary>
		/// Validates only the iteration. The saved id is replaced by the value VerifyBacklog
		/// returns, and the same object is returned.
		/// </summary>
		public override WidgetConfiguration AdjustConfiguration(WidgetConfiguration widgetConfiguration)
		{
			// The string id is converted, validated and turned back into text. If VerifyBacklog
			// returns 57 for an input of 42, IterationId becomes "57".
			widgetConfiguration.IterationId = backlogService.VerifyBacklog( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, Convert.ToInt32( widgetConfiguration.IterationId ) ).ToString();

			return widgetConfiguration;
		}

		/// <summary>
		/// Expects an already adjusted configuration. Both the graph data and the backlog are
		/// looked up with the same iteration id.
		/// </summary>
		public Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard.SunsetEVMViewModel GetViewModel(WidgetConfiguration widgetConfiguration)
		{
			// The id is converted once here and reused for both lookups below.
			int referenceIterationId = Convert.ToInt32( widgetConfiguration.IterationId );

			SunsetEVMGraphModel graphModel = sunsetEVMGraphService.BuildGraphData( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, referenceIterationId );

			Backlog referenceBacklog = backlogRepository.GetBacklog( widgetConfiguration.Project, widgetConfiguration.Team, widgetConfiguration.IgnoreTeamClassification, referenceIterationId );
			// The presenter gets a graph model and a backlog that were both built from the same
			// project, team, flag and iteration.
			SunsetEVMViewModel model = sunsetEVMPresenter.GetSunsetEVMViewModel( graphModel, referenceBacklog );

			return model;
		}
	}
}
