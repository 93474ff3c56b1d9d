using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Ranking;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Tests.Support;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Domain
{
    public class BacklogItemTests
    {
        [Fact]
        public void ANewItemIsSavedAndAnEditedOneReadsBackItsFields()
        {
            using (var domain = new DomainContainer())
            {
                var repository = domain.Resolve<IBacklogItemRepository>();
                // The item gets no id until repository.Save, which returns the new one.
                var item = domain.Context.Project.CurrentProject.CreateBacklogItem("Product Backlog Item");
                item.Title = "Gift cards";
                item.IterationId = Seed.Iteration(@"Release 1\Sprint 4");
                item.AreaId = Seed.Area("Web");

                int id = repository.Save(item);

                var saved = repository.GetBacklogItem(id);
                Assert.Equal("Gift cards", saved.Title);
                Assert.Equal("New", saved.State);
                // The value is written as 3d because the field holds an object: a boxed int 3
                // would not equal the double read back at the assertion below.
                saved.Fields["Microsoft.VSTS.Scheduling.Effort"].Value = 3d;
                saved.State = "Approved";
                repository.Save(saved);
                var reread = repository.GetBacklogItem(id);
                Assert.Equal(3d, reread.Fields["Microsoft.VSTS.Scheduling.Effort"].Value);
                Assert.Equal("Approved", reread.State);
            }
        }

        [Fact]
        public void ADuplicateCopiesTheFieldsButStartsInTheInitialState()
        {
            using (var domain = new DomainContainer())
            {
                var repository = domain.Resolve<IBacklogItemRepository>();
                var original = repository.GetBacklogItem(16);

                // The copy gets a new id and the original's title and effort, but its state goes
                // back to New.
                var copy = repository.Duplicate(original);

                Assert.NotEqual(16, copy.Id);
                Assert.Equal("Shopping cart", copy.Title);
                Assert.Equal("New", copy.State);
                Assert.Equal(original.Fields["Microsoft.VSTS.Scheduling.Effort"].Value, copy.Fields["Microsoft.VSTS.Scheduling.Effort"].Value);
            }
        }

        [Fact]
        public void AnItemDroppedAfterAnotherIsRankedBetweenItsNeighbours()
        {
            using (var domain = new DomainContainer())
            {
                var repository = domain.Resolve<IBacklogItemRepository>();
                var items = repository.GetBacklogItemsUnderBacklog();

                // Expected order afterwards is 17, 19, 18, checked on a fresh read after UpdateAll
                // has stored the ranks.
                var ranked = new RankingAction(items, items.GetById(17), true, items.GetById(19)).Rank();
                repository.UpdateAll(ranked.Rankable);

                var reread = repository.GetBacklogItemsUnderBacklog();
                Assert.True(reread.GetById(17).Rank < reread.GetById(19).Rank);
                Assert.True(reread.GetById(19).Rank < reread.GetById(18).Rank);
            }
        }

        [Fact]
        public void AStateChangeThatTheWorkflowRefusesIsNotSaved()
        {
            using (var domain = new DomainContainer())
            {
                var service = domain.Resolve<IBacklogItemService>();
                var item = domain.Resolve<IBacklogItemRepository>().GetBacklogItem(22);

                Assert.ThrowsAny<System.Exception>(() => service.UpdateState(item, "Done"));
                // The item is read again from the repository, so the assertion checks the stored
                // state, not the instance that was asked to change.
                Assert.Equal("Approved", domain.Resolve<IBacklogItemRepository>().GetBacklogItem(22).State);
            }
        }
    }
}
