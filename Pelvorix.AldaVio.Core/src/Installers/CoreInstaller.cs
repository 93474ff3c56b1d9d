/*
 * Wires the core services into a Castle Windsor container: TFS data-access adapters, team and
 * project lookups, product management, configurable boards, daily views, history and surveys.
 * Install hands the container to RegisterServices, and from then on each class's constructor
 * dependencies are filled by resolving other registrations made here. Registrations without an
 * explicit lifestyle get Windsor's default singleton lifestyle, so those instances are shared by
 * all callers.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ConfigurableBoards;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration;
using Pelvorix.AldaVio.Core.Daily;
using Pelvorix.AldaVio.Core.Daily.Configuration;
using Pelvorix.AldaVio.Core.Legacy;
using Pelvorix.AldaVio.Core.ProductBacklog;
using Pelvorix.AldaVio.Core.ProductManagement;
using Pelvorix.AldaVio.Core.ProductManagement.Statistics;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Tfs.Adapter;
using Pelvorix.AldaVio.Core.Tfs.RestServices;
using Pelvorix.AldaVio.Core.FeatureBoard.Configuration;
using Pelvorix.AldaVio.Domain.Core;
using Pelvorix.AldaVio.Domain.Services.Team;
using ITeamService = Pelvorix.AldaVio.Core.Tfs.ITeamService;
using Pelvorix.AldaVio.Core.Daily.History;
using Pelvorix.AldaVio.Core.Survey;

namespace Pelvorix.AldaVio.Core.Installers
{
	public class CoreInstaller : IWindsorInstaller
	{	
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			RegisterServices(container);	
		}

		private void RegisterServices(IWindsorContainer container)
		{
			// Component.For with two type arguments registers one component under both types, so
			// resolving either type yields the same component.
			container.Register(Component.For<IWorkItemDao, Tfs2013WorkItemDaoAdapter>());
			container.Register(Component.For<IWorkItemQueryService, Tfs2013WorkItemQueryService>());
			container.Register(Component.For<IWorkItemLinkQueryService, Tfs2013WorkItemLinkQueryService>());
			
			container.Register(Component.For<ITeamSettingsProxyService>().ImplementedBy<TeamSettingsProxyService>());
			container.Register(Component.For<IWorkItemRevisionService>().ImplementedBy<RestfulWorkItemRevisionService>());

			container.Register(Component.For<ITeamDao, TfsTeamDao>());
			container.Register(Component.For<IProjectDao, Tfs2013ProjectDao>());
			// Transient lifestyle: a new adapter is created on every resolve, unlike the shared
			// singletons around it.
			container.Register(Component.For<IProjectConfigurationService, ProjectConfigurationServiceAdapter>().LifestyleTransient());
			
			container.Register(Component.For<ProductManagementQueryService>());
			container.Register(Component.For<ProductManagementRankingService>());
			container.Register(Component.For<FeatureStatisticsService>());
			container.Register(Component.For<Settings>());
			container.Register(Component.For<AssigneeService>());
			// Per-web-request lifestyle: each request gets its own statistics source, and that
			// instance is not shared with other requests.
			container.Register(Component.For<IInitiativeStatisticsSource>().ImplementedBy<InitiativeStatisticsSource>().LifestylePerWebRequest());
			
			container.Register(Component.For<IFieldDefinitionDao, Tfs2013FieldDefinitionDao>());
			container.Register(Component.For<IIterationDao>().ImplementedBy<Tfs2013IterationDao>());
			container.Register(Component.For<IAreaDao>().ImplementedBy<Tfs2013AreaDao>());
			container.Register(Component.For<IBoardAdminService>().ImplementedBy<FeatureBoardAdminService>());
			container.Register(Component.For<IBoardTransitionValidator>().ImplementedBy<BoardTransitionValidator>());
			container.Register(Component.For<IConfigurableBoardFactory>().ImplementedBy<ConfigurableBoardFactory>());
			// Registered under its own class type, so consumers depend on FeatureQueryService
			// directly rather than through an interface.
			container.Register(Component.For<FeatureQueryService>().ImplementedBy<FeatureQueryService>());
			// The interface resolves to the cached implementation, while the plain
			// WorkItemDefinitionService is registered separately under its class type so it can
			// still be resolved directly.
			container.Register(Component.For<IWorkItemDefinitionService>().ImplementedBy<CachedWorkItemDefinitionService>());
			container.Register(Component.For<WorkItemDefinitionService>().ImplementedBy<WorkItemDefinitionService>());
			
			container.Register(Component.For<IDailyQueryService>().ImplementedBy<DailyQueryService>());
			container.Register(Component.For<DailyFacade>());
			container.Register(Component.For<DailyFilterService>());
			container.Register(Component.For<WorkItemDisplayConfigurationService>());
			container.Register(Component.For<IDailyConfigurationService>().ImplementedBy<DailyConfigurationService>());
			container.Register(Component.For<IDailyConfigurationRepository>().ImplementedBy<DailyConfigurationRepository>());
			container.Register(Component.For<IFieldFilter>().ImplementedBy<FieldFilter>());
			// ITeamService is the alias from the usings, so this binds the Tfs interface and not a
			// same-named type from Domain.Services.Team.
			container.Register(Component.For<ITeamService>().ImplementedBy<TeamService>());
			// Qualified so this registration binds the Core.Common interface explicitly.
			container.Register(Component.For<Core.Common.IWorkItemService>().ImplementedBy<WorkItemService>());
			container.Register(Component.For<IDailyTfsTemplateService>().ImplementedBy<DailyTfsTemplateService>());
			container.Register(Component.For<IWorkItemHistoryService>().ImplementedBy<WorkItemHistoryService>());

			// Scans this assembly for every class implementing IHistoricElement and registers each
			// as a singleton under its interfaces. AllowMultipleMatches lets a class that another
			// registration also matches still be registered here. A new IHistoricElement class
			// added to this assembly is picked up without any change here.
			container.Register(Classes.FromThisAssembly().BasedOn<IHistoricElement>().WithService.FromInterface().LifestyleSingleton().AllowMultipleMatches());
            container.Register(Component.For<ISprintSummaryService>().ImplementedBy<SprintSummaryService>());
			container.Register(Component.For<TrialSurvey>());
			container.Register(Component.For<NpsSurvey>());


        }
    }
}
