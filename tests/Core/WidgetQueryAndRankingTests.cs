using System;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.ProductBacklog;
using Pelvorix.AldaVio.Core.Widget.WorkItemStatus;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Tests.Support;
using TfsStandIn;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Core
{
    public class WidgetQueryAndRankingTests
    {
        [Fact]
        public void TheWorkItemStatusQueryKeepsTheChosenTypesOfTheIteration()
        {
            using (var program = new DomainContainer())
            {
                var project = TfsServer.Instance.FindProject("Phoenix");
                // The iteration path here starts with the project name, unlike the paths given to
                // Seed.Iteration.
                var configuration = new WorkItemStatusConfiguration
                {
                    ProjectGuid = project.Guid.ToString(),
                    Project = "Phoenix",
                    Team = project.DefaultTeam.Id.ToString(),
                    Iteration = @"Phoenix\Release 1\Sprint 4"
                };
                // Only bugs are requested, so only item 20 of Sprint 4 is expected.
                configuration.WorkItemTypes.Add("Bug");
                var projectConfiguration = program.Resolve<IProjectConfigurationService>().GetProjectConfiguration("Phoenix");

                var items = program.Resolve<IWorkItemStatusQueryService>().GetWorkItemStatusItems(configuration, projectConfiguration);

                Assert.Equal(new[] { 20 }, items.Select(i => i.Id));
            }
        }

        [Fact]
        public void BacklogItemsAreRankedAfterAnotherAndRefusedWithoutItems()
        {
            using (var program = new DomainContainer())
            {
                var ranking = program.Resolve<IProductBacklogRankingService>();
                var repository = program.Resolve<IBacklogItemRepository>();

                ranking.MoveAfter(previousId: 23, idsToMove: new[] { 16 }, project: "Phoenix");

                var items = repository.GetBacklogItemsUnderBacklog();
                // Only the relative order of the two ranks is checked, not their values.
                Assert.True(items.GetById(16).Rank > items.GetById(23).Rank);
                // An empty list of items to move must throw, even with a valid item to move after.
                Assert.ThrowsAny<Exception>(() => ranking.MoveAfter(previousId: 16, idsToMove: new int[0], project: "Phoenix"));
            }
        }
    }
}
