using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Pelvorix.AldaVio.Domain.Core;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.FastTrack;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Services.ProductManagement;
using Pelvorix.AldaVio.Domain.Services.SunsetGraph;
using Pelvorix.AldaVio.Domain.Services.Team;

namespace Pelvorix.AldaVio.Domain.Installers
{
    /// <summary>
    /// Windsor installer for the domain services that the web and core installers leave out.
    /// Registrations without an explicit lifestyle are singletons, as in the other installers.
    /// </summary>
    public class DomainInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // The settings storage sits on the registry of the current request.
            container.Register(Component.For<ITfsStorage>().ImplementedBy<TfsStorage>());

            container.Register(Component.For<ILicenseRegistry>().ImplementedBy<LicenseRegistry>());
            container.Register(Component.For<IUserCountManager>().ImplementedBy<UserCountManager>());
            container.Register(Component.For<ICatalogNodeRepository>().ImplementedBy<CatalogNodeRepository>());
            container.Register(Component.For<IConfigurationDirectory>().ImplementedBy<AldaVioConfigurationDirectory>());

            // One team configuration service answers both of its interfaces.
            container.Register(Component.For<Services.Team.ITeamConfigurationService, Services.ITeamConfigurationService>()
                .ImplementedBy<Services.Team.TeamConfigurationService>());

            container.Register(Component.For<ILinkService>().ImplementedBy<LinkService>());
            container.Register(Component.For<IFeatureService>().ImplementedBy<FeatureService>());
            container.Register(Component.For<IProductManagementConfigurationService>().ImplementedBy<ProductManagementConfigurationService>());

            // The custom board service reads every iteration's details through the class itself.
            container.Register(Component.For<IIterationDetailsRepository, IterationDetailsRepository>()
                .ImplementedBy<IterationDetailsRepository>());
            container.Register(Component.For<IFastTrackConfigurationRepository>().ImplementedBy<FastTrackConfigurationRepository>());
            container.Register(Component.For<IFastTrackConfigurationValidator>().ImplementedBy<FastTrackConfigurationValidator>());

            container.Register(Component.For<IVelocityChartService>().ImplementedBy<VelocityChartService>().LifestyleTransient());
            container.Register(Component.For<ISunsetGraphService>().ImplementedBy<SunsetGraphService>().LifestyleTransient());
            container.Register(Component.For<IBudgetGraphService>().ImplementedBy<BudgetGraphService>().LifestyleTransient());
            container.Register(Component.For<ISunsetCCFService>().ImplementedBy<SunsetCCFService>().LifestyleTransient());
            container.Register(Component.For<ISunsetEVMGraphService>().ImplementedBy<SunsetEVMGraphService>().LifestyleTransient());
        }
    }
}
