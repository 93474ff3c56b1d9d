using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Team;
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
                // No iteration, area or filter is set yet, so this is the whole backlog of the
                // team root.
                var items = domain.Resolve<IBacklogItemRepository>().GetBacklogItemsUnderBacklog();

                Assert.Contains(items, i => i.Id == 16 && i.HasChildren);
                Assert.Equal(16, items.GetById(17).ParentId);
                Assert.DoesNotContain(items, i => i.Id == 29);
                Assert.DoesNotContain(items, i => i.Id == 25);
                Assert.DoesNotContain(items, i => i.Id == 28);
            }
        }

        [Fact]
        public void ItemsAreNarrowedToTheIterationTheAreaAndTheNotDoneItems()
        {
            using (var domain = new DomainContainer())
            {
                var context = domain.Context.Project;
                var repository = domain.Resolve<IBacklogItemRepository>();

                context.IterationId = Seed.Iteration(@"Release 1\Sprint 4");
                Assert.Equal(new[] { 16, 17, 18, 19, 20, 21 }, repository.GetBacklogItemsUnderBacklog().Select(i => i.Id).OrderBy(i => i));

                // The context settings add up: from here the query uses Release 1 and Web\Frontend
                // together, and the filter below narrows it further.
                context.IterationId = Seed.Iteration("Release 1");
                context.AreaId = Seed.Area(@"Web\Frontend");
                Assert.Equal(new[] { 14, 15, 16, 17, 18, 19, 22 }, repository.GetBacklogItemsUnderBacklog().Select(i => i.Id).OrderBy(i => i));

                domain.Context.Filters.SetCurrentFilters(new List<string> { FiltersContext.NotDoneBacklogItemsFilter });
                Assert.DoesNotContain(repository.GetBacklogItemsUnderBacklog(), i => i.State == "Done");
            }
        }

        [Fact]
        public void TeamsSeeTheirOwnAreasAndParentLinksAreFound()
        {
            // The container is opened for Web Team, so ActiveTeam is that team.
            using (var domain = new DomainContainer("Phoenix", "Web Team"))
            {
                var project = domain.Resolve<IProjectDao>().GetProject("Phoenix");
                var webTeam = domain.Context.Project.ActiveTeam;

                var areaIds = domain.Resolve<ITeamConfigurationService>().FindTeamAreaIds(project, webTeam, false);

                Assert.Contains(Seed.Area("Web"), areaIds);
                // The sub-area Web\Frontend counts among the team's areas, while Mobile does not.
                Assert.Contains(Seed.Area(@"Web\Frontend"), areaIds);
                Assert.DoesNotContain(Seed.Area("Mobile"), areaIds);
                Assert.Equal(16, domain.Resolve<IBacklogItemRepository>().GetParentId(17));
            }
        }
    }
}
