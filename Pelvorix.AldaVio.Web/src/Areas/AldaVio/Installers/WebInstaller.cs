/*
 * Registers the web layer's components in a Castle Windsor container so that controllers,
 * presenters, domain services, repositories and widgets can be resolved with their dependencies
 * injected by constructor. Install first registers the controllers and a long list of explicit
 * interface-to-class mappings, then scans this assembly by namespace and base type for presenters,
 * TFS storage classes and widgets. Lifestyle decides sharing: anything registered without a
 * lifestyle call uses Windsor's default singleton, so one instance serves every request, while
 * controllers and the board, burndown and widget services are transient and built anew on each
 * resolve. Resolution happens later, when Windsor is asked for a component, not while these
 * registrations run.
 */
using System.Web.Mvc;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.ConfigurableBoards;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ProductBacklog;
using Pelvorix.AldaVio.Core.ProductBacklog.Templates;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Core.ProductManagement.Statistics;
using Pelvorix.AldaVio.Core.Tfs.TeamSettings;
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.FeatureStatus;
using Pelvorix.AldaVio.Core.Widget.TeamMembers;
using Pelvorix.AldaVio.Core.Widget.WorkItemStatus;
using Pelvorix.AldaVio.Domain.Core.Configuration;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Actions;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.Mapping;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Domain.Services.Statistics;
using Pelvorix.AldaVio.Domain.Services.Team;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.About;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Admin;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.EstimationBoard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.InvalidLicense;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Installers
{
    /// <summary>
    /// Windsor runs this installer through the IWindsorInstaller contract; it only adds
    /// registrations and resolves nothing itself.
    /// </summary>
    public class WebInstaller : IWindsorInstaller
    {
        /// <summary>
        /// The configuration store argument is not read; every registration is made in code against
        /// the container passed in.
        /// </summary>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Registration order does not matter for resolving dependencies, since Windsor looks
            // them up at resolve time; when two registrations claim the same service, the first
            // one registered becomes the default.
            RegisterControllers(container);
            RegisterServices(container);

            #region Presenters

            // Each presenter block picks the classes in exactly the namespace of the marker
            // interface and registers each under its matching default interface, so a class named
            // FooPresenter is exposed as IFooPresenter. A new presenter is picked up only if it
            // sits in one of these namespaces and follows that naming. As singletons, one
            // presenter instance serves all requests, so anything kept in its fields is shared
            // between users.
            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IBacklogBoxPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<ISprintBacklogPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IFastTrackParentItemsPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
            );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IFastTrackConfigurationPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IEstimationBoardPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IAboutPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IUserSettingsPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IProjectListPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<ILicensingPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IInvalidLicensePresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            // Scanned like the presenters: the classes in IPermissionService's namespace are
            // registered under their default interfaces as singletons.
            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IPermissionService>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            container.Register(Classes.FromThisAssembly()
                .InSameNamespaceAs<IDashboardPresenter>()
                .WithServiceDefaultInterfaces()
                .LifestyleSingleton()
                );

            #endregion

            // Every class in this assembly that implements ITfsStorage is registered under the
            // interface it implements, as one shared instance.
            container.Register(Classes.FromThisAssembly()
                .BasedOn<ITfsStorage>()
                .WithService.FromInterface()
                .LifestyleSingleton()
                    );

            // AllowMultipleMatches lets a widget class be matched again rather than being
            // registered only the first time it is selected; each widget is exposed under its
            // interface, so consumers can take every IWidget implementation at once.
            container.Register(Classes.FromThisAssembly()
                .BasedOn<IWidget>()
                .WithService.FromInterface()
                .LifestyleSingleton().AllowMultipleMatches());

            // Registered as its own concrete type, with the default singleton lifestyle.
            container.Register(Component.For<BacklogItemTemplateRepository>()
                    .ImplementedBy<BacklogItemTemplateRepository>());
        }

        /// <summary>
        /// Every IController in this assembly is registered under its own class type, which is how
        /// the MVC controllers are resolved.
        /// </summary>
        private void RegisterControllers(IWindsorContainer container)
        {
            // Controllers must be transient: MVC's Controller class rejects reuse of one instance
            // for a second request, and a fresh controller also keeps per-request state out of
            // other requests.
            container.Register(
                Classes.FromThisAssembly()
                    .BasedOn<IController>()
                    .LifestyleTransient()
                );
        }

        private void RegisterServices(IWindsorContainer container)
        {
            // One component serves two services, so resolving IContextProvider and
            // IContextInitializer both return the same singleton WebContextProvider instance.
            container.Register(Component.For<IContextProvider, IContextInitializer>()
                .ImplementedBy<WebContextProvider>()
                );

            // No lifestyle is set, so this store is a container-wide singleton shared by every
            // request.
            container.Register(Component.For<IContextStore>()
                .ImplementedBy<InSessionContextStore>()
                );

            // The application context is a single container-wide instance;
            // ValidateConfigurationAttribute reaches it through the controller to check whether
            // the current project's configuration is valid and, if not, redirects to the
            // Configuration controller.
            container.Register(Component.For<IApplicationContext>()
                .ImplementedBy<ApplicationContext>()
                );

            container.Register(Component.For<IApplicationContextInitializer>()
                .ImplementedBy<ApplicationContextInitializer>()
                );

            // The cached implementation is what callers of IConfigurationService receive, and
            // since it is a singleton, whatever it caches lives for the container's lifetime.
            container.Register(Component.For<IConfigurationService>()
                .ImplementedBy<CachedConfigurationService>()
                );

            // Same pattern as the configuration service: the cached iteration dates implementation
            // is registered behind the interface as a singleton.
            container.Register(Component.For<IIterationDatesService>()
                .ImplementedBy<CachedIterationDatesService>()
                );

            container.Register(Component.For<IProjectConfigurationMappingRepository>()
                .ImplementedBy<ProjectConfigurationMappingRepository>()
                );

            container.Register(Component.For<IFastTrackBoardRepository>()
                .ImplementedBy<FastTrackBoardRepository>()
                );

            container.Register(Component.For<IAldaVioConfigurationReader>()
                .ImplementedBy<AldaVioConfigurationReader>()
                );

            container.Register(Component.For<IStateUpdateService>()
                .ImplementedBy<StateUpdateService>()
                );

            container.Register(Component.For<IAreaRepository>()
                .ImplementedBy<AreaRepository>()
                );

            container.Register(Component.For<IProjectRepository>()
                .ImplementedBy<ProjectRepository>()
                );

            // The DAOs and repositories here are all default singletons, each shared by every
            // service that depends on it.
            container.Register(Component.For<IProjectDao>()
                .ImplementedBy<ProjectDao>()
                );

            container.Register(Component.For<IWorkItemDao>()
                .ImplementedBy<WorkItemDao>()
                );

            container.Register(Component.For<IBacklogItemRepository>()
                .ImplementedBy<BacklogItemRepository>()
                );

            container.Register(Component.For<IBacklogItemService>()
                .ImplementedBy<BacklogItemService>()
                );

            container.Register(Component.For<IBacklogRepository>()
                .ImplementedBy<BacklogRepository>()
                );

            container.Register(Component.For<IBacklogService>()
                .ImplementedBy<BacklogService>()
                );

            container.Register(Component.For<ICustomBoardService>()
                .ImplementedBy<CustomBoardService>()
                );

            // Serialization through ISerializationService is backed by the XML implementation.
            container.Register(Component.For<ISerializationService>()
                .ImplementedBy<XmlSerializationService>()
            );

            container.Register(Component.For<IPlanningBoardContextHelper>()
                .ImplementedBy<PlanningBoardContextHelper>()
                );

            container.Register(Component.For<IStatisticsService>()
                .ImplementedBy<StatisticsService>()
                );

            container.Register(Component.For<ITeamFieldService>()
                .ImplementedBy<TeamFieldService>()
                );

            // IUserRepository is fulfilled by the domain's UserRepository, which reads the team's
            // members through the request context.
            container.Register(Component.For<IUserRepository>()
                .ImplementedBy<UserRepository>()
            );

            container.Register(Component.For<IWorkItemActionFactory>()
                .ImplementedBy<WorkItemActionFactory>()
                );

            container.Register(Component.For<IAllowedLinksFactory>()
                .ImplementedBy<AllowedLinksFactory>()
                );

            // The licensing service is a singleton like most of the mappings above.
            container.Register(Component.For<ILicensingService>()
                .ImplementedBy<LicensingService>()
            );

            // The Domain prefix resolves through the enclosing namespaces to
            // Pelvorix.AldaVio.Domain, so these names refer to
            // Pelvorix.AldaVio.Domain.Core.Configuration.
            container.Register(Component.For<Domain.Core.Configuration.IActivatedProjectsRepository>()
                .ImplementedBy<Domain.Core.Configuration.ActivatedProjectsRepository>()
                );

            // A concrete class registered as its own service; it is resolved by type and shared as
            // a singleton.
            container.Register(Component.For<BoardConfigurationValidationParameters>()
                .ImplementedBy<BoardConfigurationValidationParameters>()
                );

            // From here many services are transient, so each resolve builds a new instance. A
            // transient that is injected into a singleton is created once with that singleton and
            // then lives as long as it does.
            container.Register(Component.For<IBoardService>()
                .ImplementedBy<BoardService>()
                .LifestyleTransient()
            );

            container.Register(Component.For<IBoardConfigurationRepository>()
                .ImplementedBy<BoardConfigurationRepository>()
                .LifestyleTransient()
            );

            container.Register(Component.For<ITaskBoardService>()
                .ImplementedBy<TaskBoardService>()
                .LifestyleTransient()
            );

            container.Register(Component.For<IFastTrackService>()
                .ImplementedBy<FastTrackService>()
                .LifestyleTransient()
            );

            // The work item store provider is transient, so each consumer resolved gets its own
            // provider instance.
            container.Register(Component.For<IWorkItemStoreProvider>()
                .ImplementedBy<SessionBasedWorkItemStoreProvider>()
                .LifestyleTransient()
            );

            container.Register(Component.For<IBurndownRepository>()
                .ImplementedBy<BurndownRepository>()
                .LifestyleTransient()
            );

            container.Register(Component.For<IHourBurndownService>()
                .ImplementedBy<HourBurndownService>()
                .LifestyleTransient()
            );

            container.Register(Component.For<IStoryPointBurndownService>()
                .ImplementedBy<StoryPointBurndownService>()
                .LifestyleTransient()
            );

            // No lifestyle call here, so unlike its transient neighbours this admin service is a
            // singleton.
            container.Register(Component.For<IProductManagementAdminService>()
                .ImplementedBy<ProductManagementAdminService>()
            );

            container.Register(Component.For<IWidgetRepository>()
                .ImplementedBy<WidgetRepository>()
                .LifestyleTransient()
            );

            container.Register(Component.For<IWidgetEditorService>()
               .ImplementedBy<WidgetEditorService>()
               .LifestyleTransient()
            );

            container.Register(Component.For<IWorkItemStatusEditorService>()
               .ImplementedBy<WorkItemStatusEditorService>()
               .LifestyleTransient()
            );

            container.Register(Component.For<IWidgetConfigurationStore>()
              .ImplementedBy<WidgetConfigurationStore>()
              .LifestyleTransient()
            );

            container.Register(Component.For<IWorkItemStatusWidgetService>()
              .ImplementedBy<WorkItemStatusWidgetService>()
              .LifestyleTransient()
            );

            container.Register(Component.For<IWorkItemStatusQueryService>()
             .ImplementedBy<WorkItemStatusQueryService>()
             .LifestyleTransient()
            );

            container.Register(Component.For<IWorkItemStatusQueryBuilder>()
             .ImplementedBy<WorkItemStatusQueryBuilder>()
             .LifestyleTransient()
            );

            // With no ImplementedBy, the concrete class is both the service and the
            // implementation, resolved by its own type.
            container.Register(Component.For<BacklogItemQueryService>()
             .LifestyleTransient()
            );

            // The feature status widget pieces (editor, widget service, query service and query
            // builder) follow the same transient pattern as the work item status pieces above.
            container.Register(Component.For<IFeatureStatusEditorService>()
               .ImplementedBy<FeatureStatusEditorService>()
               .LifestyleTransient()
            );

            container.Register(Component.For<IFeatureStatusWidgetService>()
             .ImplementedBy<FeatureStatusWidgetService>()
             .LifestyleTransient()
            );

            container.Register(Component.For<IFeatureStatusQueryService>()
             .ImplementedBy<FeatureStatusQueryService>()
             .LifestyleTransient()
            );

            container.Register(Component.For<IFeatureStatusQueryBuilder>()
                 .ImplementedBy<FeatureStatusQueryBuilder>()
                 .LifestyleTransient()
            );

            container.Register(Component.For<IWidgetQueryBuilder>()
                     .ImplementedBy<WidgetQueryBuilder>()
                     .LifestyleTransient()
            );

            // The team members widget pieces are also transient.
            container.Register(Component.For<ITeamMembersEditorService>()
                .ImplementedBy<TeamMembersEditorService>()
                .LifestyleTransient()
            );

            container.Register(Component.For<ITeamMembersWidgetService>()
                .ImplementedBy<TeamMembersWidgetService>()
                .LifestyleTransient()
            );

            container.Register(Component.For<ITeamMemberAssignmentQueryService>()
                .ImplementedBy<TeamMemberAssignmentQueryService>()
                .LifestyleTransient()
            );

            // The widget configuration reader and the widget migrator are concrete classes
            // registered under their own types as transients.
            container.Register(Component.For<WidgetConfigurationReader>()
                .ImplementedBy<WidgetConfigurationReader>()
                .LifestyleTransient()
            );

            container.Register(Component.For<WidgetMigrator>()
                .ImplementedBy<WidgetMigrator>()
                .LifestyleTransient()
            );

            // The TFS service provider is a default singleton.
            container.Register(Component.For<ITfsServiceProvider>()
                       .ImplementedBy<ApplicationContextTfsServiceProvider>()
            );

            // The configuration engine behind IConfigurationEngine is the cached implementation,
            // shared as one instance.
            container.Register(Component.For<IConfigurationEngine>()
                       .ImplementedBy<CachedConfigurationEngine>()
            );

            container.Register(Component.For<IProductBacklogRankingService>()
                       .ImplementedBy<ProductBacklogRankingService>()
            );

            // Registered under its own type, so consumers depend on ProductBacklogLinkingService
            // directly rather than on an interface.
            container.Register(Component.For<ProductBacklogLinkingService>()
            );

            // Team capacity information is obtained through the factory implementation registered
            // here.
            container.Register(Component.For<ITeamCapacityInformationProviderFactory>()
                       .ImplementedBy<Tfs2013TeamCapacityInformationProviderFactory>()
            );

            // One FeatureStatisticsSource instance answers both for its own class and for
            // IFeatureStatistics, so both kinds of consumer see the same object.
            container.Register(Component.For<FeatureStatisticsSource, IFeatureStatistics>()
                       .ImplementedBy<FeatureStatisticsSource>()
            );

            container.Register(Component.For<IFeatureStatisticsCache>()
                       .ImplementedBy<FeatureStatisticsCache>()
            );

            container.Register(Component.For<IProjectNameEditorService>()
                .ImplementedBy<ProjectNameEditorService>()
                .LifestyleTransient()
            );

            container.Register(Component.For<IProjectNameWidgetService>()
                .ImplementedBy<ProjectNameWidgetService>()
                .LifestyleTransient()
            );

            // Code resolves through the enclosing namespaces to
            // Pelvorix.AldaVio.Web.Areas.AldaVio.Code, so a web-layer adapter fulfils the domain's
            // IBacklogPrinter interface.
            container.Register(Component.For<Domain.Services.PrintHelpers.IBacklogPrinter>()
                .ImplementedBy<Code.Services.PrintHelpers.BacklogPrinterAdapter>()
                );

            // Registered under its own concrete type and created fresh on every resolve.
            container.Register(Component.For<NavigationHubService>()
                .LifestyleTransient()
            );

            // IValueCache is backed by AspNetValuCache with the default singleton lifestyle.
            container.Register(Component.For<IValueCache>()
                .ImplementedBy<AspNetValuCache>()
            );
        }
    }
}
