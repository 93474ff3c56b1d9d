using System.Linq;
using Pelvorix.AldaVio.Tests.Support;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Core
{
    public class CoreContainerTests
    {
        [Fact]
        public void EveryRegisteredComponentResolves()
        {
            using (var program = new DomainContainer())
            {
                var handlers = program.Container.Kernel.GetAssignableHandlers(typeof(object));

                Assert.NotEmpty(handlers);
                foreach (var handler in handlers.Where(h => h.ComponentModel.Services.First() != typeof(System.Web.HttpContextBase)))
                    Assert.NotNull(program.Container.Resolve(handler.ComponentModel.Name, handler.ComponentModel.Services.First()));
            }
        }
    }
}
