using System.Linq;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Tests.Support;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Domain
{
    public class BacklogQueryTests
    {
        [Fact]
        public void BacklogOfTheTeamRootHoldsItsItemsAsATreeWithoutCloakedItems()
        {
            using (var domain = new DomainContainer())
            {
                var items = domain.Resolve<IBacklogItemRepository>().GetBacklogItemsUnderBacklog();

                Assert.Contains(items, i => i.Id == 16 && i.HasChildren);
                Assert.Equal(16, items.GetById(17).ParentId);
                Assert.DoesNotContain(items, i => i.Id == 29);
                Assert.DoesNotContain(items, i => i.Id == 25);
            }
        }
    }
}
