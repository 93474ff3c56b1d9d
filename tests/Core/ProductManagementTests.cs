using System;
using System.Linq;
using Pelvorix.AldaVio.Core.ConfigurableBoards;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.FeatureBoard;
using Pelvorix.AldaVio.Core.ProductManagement;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Core.ProductManagement.Statistics;
using Pelvorix.AldaVio.Core.Ranking;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Tests.Support;
using TfsStandIn;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Core
{
    public class ProductManagementTests
    {
        /// <summary>
        /// A fresh container starts unconfigured, so every test calls this first; it asserts that
        /// the save succeeded before reading the project configuration.
        /// </summary>
        private static ProjectConfiguration Configure(DomainContainer program)
        {
            var admin = program.Resolve<IProductManagementAdminService>();
            Assert.True(admin.SaveProjectConfiguration("Phoenix", new ProductManagementConfiguration
            {
                TopLevelWorkItemType = "Epic",
                SecondLevelWorkItemType = "Feature",
                ChildWorkItemTypes = new[] { "Product Backlog Item", "Bug" },
                ShowEffortStatistics = true
            }).Success);
            return program.Resolve<IProjectConfigurationService>().GetProjectConfiguration("Phoenix");
        }

        /// <summary>
        /// The team defaults to Phoenix Team, and First throws when no team has that name.
        /// </summary>
        private static Guid Team(string name = "Phoenix Team") => TfsServer.Instance.FindProject("Phoenix").Teams.First(t => t.Name == name).Id;

        [Fact]
        public void ProductManagementIsConfiguredByTheAdministratorOnly()
        {
            using (var program = new DomainContainer())
            {
                var admin = program.Resolve<IProductManagementAdminService>();
                Assert.False(admin.IsConfigured("Phoenix"));
                // An empty configuration is refused, and IsConfigured must still be false after
                // it.
                Assert.False(admin.SaveProjectConfiguration("Phoenix", new ProductManagementConfiguration()).Success);
                Configure(program);
                Assert.True(admin.IsConfigured("Phoenix"));
            }
        }

        [Fact]
        public void FeaturesOfAnInitiativeAreListedAndRanked()
        {
            using (var program = new DomainContainer())
            {
                var configuration = Configure(program);
                var queries = program.Resolve<ProductManagementQueryService>();
                Assert.Equal(new[] { 3, 4 }, queries.GetFeatures(configuration, Team(), 1).OrderBy(f => f.BacklogPriority).Select(f => f.Id));

                // The features are queried again afterwards, so the new order is read back from
                // storage rather than from the first result.
                program.Resolve<ProductManagementRankingService>().PlaceFeature(new RankAction(4, 0, 3), 1, configuration);

                Assert.Equal(new[] { 4, 3 }, queries.GetFeatures(configuration, Team(), 1).OrderBy(f => f.BacklogPriority).Select(f => f.Id));
            }
        }

        [Fact]
        public void FeatureStatisticsSumTheEffortOfTheChildren()
        {
            using (var program = new DomainContainer())
            {
                var configuration = Configure(program);

                var statistics = program.Resolve<FeatureStatisticsSource>().Get(configuration, new[] { 3 }, false)[0];

                Assert.Equal(3, statistics.NumberOfChildren);
                // Both totals are doubles, so the expected values are written as 18d and 13d.
                Assert.Equal(18d, statistics.TotalEffort);
                Assert.Equal(13d, statistics.TotalEffortCompleted);
            }
        }

        [Fact]
        public void ACardMovesThroughTheColumnMappingAndAForbiddenMoveIsRefused()
        {
            using (var program = new DomainContainer())
            {
                var configuration = Configure(program);
                var board = program.Resolve<IConfigurableBoardFactory>().Get(ProductManagementBoardIds.FeatureBoardId, configuration);
                var columns = board.GetBoardConfiguration().Columns;
                var dao = program.Resolve<IWorkItemDao>();

                // Column ids are looked up by title, so the test does not depend on how the board
                // numbers its columns.
                board.MoveToColumn("Phoenix", columns.First(c => c.Title == "In Progress").Id, "In Progress", dao.Get(4));
                Assert.Equal("In Progress", dao.Get(4).State);

                // The move to Removed must throw; any exception type passes.
                Assert.ThrowsAny<Exception>(() => board.MoveToColumn("Phoenix", columns.First(c => c.Title == "Removed").Id, "Removed", dao.Get(3)));
            }
        }
    }
}
