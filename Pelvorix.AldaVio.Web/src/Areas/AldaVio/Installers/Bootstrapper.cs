/*
 * Builds the Windsor container at startup: it installs the web, core and domain registrations,
 * points MVC at a controller factory that resolves controllers from this container's kernel, and
 * then passes the container to ClientContainer.Initialize.
 */
using System.Web.Mvc;
using System.Web.WebPages;

using Castle.Windsor;

using Pelvorix.AldaVio.Core.Installers;
using Pelvorix.AldaVio.Domain.Installers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Installers
{
    public class Bootstrapper
    {
        public void Register()
        {
            var container = this.CreateContainer();

            RegisterServices(container);
            SetControllerFactory(container);

            ClientContainer.Initialize(container);
        }

        private void RegisterServices(IWindsorContainer container)
        {
            container.Install(new WebInstaller());
            container.Install(new CoreInstaller());
            container.Install(new DomainInstaller());
        }

        private IWindsorContainer CreateContainer()
        {
            var container = new WindsorContainer();
            // The collection sub-resolver lets a constructor that takes an array or list of a
            // service receive every registered implementation of that service.
            container.Kernel.Resolver.AddSubResolver(new Castle.MicroKernel.Resolvers.SpecializedResolvers.CollectionResolver(container.Kernel));

            return container;
        }

        private void SetControllerFactory(IWindsorContainer container)
        {
            var factory = new ControllerFactory(container.Kernel);
            ControllerBuilder.Current.SetControllerFactory(factory);
        }
    }
}
