using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Installers;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Web
{
    public class ContainerTests
    {
        /// <summary>
        /// Components that take plain values in every constructor are made by their factories,
        /// not by the container.
        /// </summary>
        [Fact]
        public void EveryRegisteredComponentResolves()
        {
            using (var program = new DomainContainer())
            {
                var handlers = program.Container.Kernel.GetAssignableHandlers(typeof(object))
                    .Where(h => h.ComponentModel.Services.First() != typeof(System.Web.HttpContextBase))
                    .Where(h => !h.ComponentModel.Constructors.All(c => c.Dependencies.Any(d => d.TargetItemType.IsValueType || d.TargetItemType == typeof(string))))
                    .ToList();

                // The floor keeps the test from passing on an empty or near-empty list, which the
                // two filters above or a registration change could otherwise produce unnoticed.
                Assert.True(handlers.Count > 200);
                foreach (var handler in handlers)
                    Assert.NotNull(program.Container.Resolve(handler.ComponentModel.Name, handler.ComponentModel.Services.First()));
            }
        }

        [Fact]
        public void EveryControllerResolves()
        {
            using (var program = new DomainContainer())
            {
                var controllers = typeof(Bootstrapper).Assembly.GetTypes()
                    .Where(t => typeof(IController).IsAssignableFrom(t) && !t.IsAbstract).ToList();

                // Controllers are found by reflection over the web assembly rather than from the
                // container's list, so every concrete IController type is checked.
                Assert.True(controllers.Count > 40);
                foreach (var controller in controllers)
                    Assert.IsAssignableFrom(controller, program.Container.Resolve(controller));
            }
        }
    }
}
