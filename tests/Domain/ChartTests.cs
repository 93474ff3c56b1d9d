using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Statistics;
using Pelvorix.AldaVio.Domain.Services.SunsetGraph;
using Pelvorix.AldaVio.Tests.Support;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Domain
{
    public class ChartTests
    {
        /// <summary>
        /// Single throws when the series id is missing or repeated; points without a value stay
        /// null in the array.
        /// </summary>
        private static double?[] Serie(Pelvorix.AldaVio.Domain.Daos.CategorizedChartData data, string id) => data.Series.Single(s => s.Id == id).Points.Select(p => p.Value).ToArray();

        [Fact]
        public void HourAndStoryPointBurndownsFollowTheSeededHistory()
        {
            using (var domain = new DomainContainer())
            {
                int sprint2 = Seed.Iteration(@"Release 1\Sprint 2");
                var project = domain.Context.Project.CurrentProject;

                var hours = domain.Resolve<IHourBurndownService>().GetHourBurndownPoints(project, string.Empty, false, sprint2, project.Id);
                var points = domain.Resolve<IStoryPointBurndownService>().GetStoryPointBurndownPoints("Phoenix", string.Empty, false, sprint2, project.Id);

                var remaining = Serie(hours, "burndown");
                Assert.Equal(12d, remaining.First());
                Assert.Equal(0d, remaining.Last());
                // Besides starting at 12 and ending at 0, the burndown must pass through 3 on the
                // way.
                Assert.Contains(3d, remaining);
                // The ideal line starts from the same 12 hours as the actual burndown.
                Assert.Equal(12d, Serie(hours, "ideal").First());
                Assert.Equal(8d, Serie(points, "burndown").First());
                Assert.Equal(0d, Serie(points, "burndown").Last());
            }
        }

        [Fact]
        public void VelocityCountsTheDonePointsOfEachIteration()
        {
            using (var domain = new DomainContainer())
            {
                var iterations = new List<int> { Seed.Iteration(@"Release 1\Sprint 1"), Seed.Iteration(@"Release 1\Sprint 2"), Seed.Iteration(@"Release 1\Sprint 3") };

                var velocity = domain.Resolve<IVelocityChartService>().GetChartData("Phoenix", string.Empty, false, iterations, domain.Context.Project.CurrentProject.Id);

                // Sprint 3 has no done points, so it shows 0 rather than being left out.
                Assert.Equal(new double?[] { 5, 8, 0 }, Serie(velocity, "velocity"));
                // The average counts the zero sprint in the divisor: (5 + 8 + 0) / 3 = 4.333,
                // compared to 3 decimal places.
                Assert.Equal(13d / 3, Serie(velocity, "average").First().Value, 3);
            }
        }

        [Fact]
        public void IterationStatisticsCountItemsAndHours()
        {
            using (var domain = new DomainContainer())
            {
                var statistics = domain.Resolve<IStatisticsService>().CalculateFor(domain.Context.Project.CurrentProject, Seed.Iteration(@"Release 1\Sprint 4"));

                Assert.Equal(6, statistics.TotalNbWorkItems);
                Assert.Equal(0, statistics.NbDone);
                Assert.Equal(33d, statistics.HourRemainingTotal);
                Assert.Equal(10d, statistics.StoryPoints);
            }
        }

        [Fact]
        public void SunsetBudgetCcfAndEvmReadTheIterationsAndTheirBudgets()
        {
            using (var domain = new DomainContainer())
            {
                var details = domain.Resolve<IIterationDetailsRepository>();
                int release = Seed.Iteration("Release 1");
                // The planned budget is stored on the release, and the actual budgets on Sprints 1
                // and 2, which add up to 200 + 300 = 500.
                details.SaveIterationDetails(new IterationDetails { IterationId = release, PlannedBudget = 1000 });
                details.SaveIterationDetails(new IterationDetails { IterationId = Seed.Iteration(@"Release 1\Sprint 1"), ActualBudget = 200 });
                details.SaveIterationDetails(new IterationDetails { IterationId = Seed.Iteration(@"Release 1\Sprint 2"), ActualBudget = 300 });

                var sunset = domain.Resolve<ISunsetGraphService>().BuildPointList("Phoenix", string.Empty, false, release, domain.Context.Project.CurrentProject.Id);
                var budget = domain.Resolve<IBudgetGraphService>().BuildGraphData("Phoenix", string.Empty, false, release);
                var ccf = domain.Resolve<ISunsetCCFService>().BuildPointList("Phoenix", string.Empty, false, release);
                var evm = domain.Resolve<ISunsetEVMGraphService>().BuildGraphData("Phoenix", string.Empty, false, release);

                // All four sprints of the release are listed, in order, so sunset[1] below is
                // Sprint 2.
                Assert.Equal(new[] { "Sprint 1", "Sprint 2", "Sprint 3", "Sprint 4" }, sunset.Select(p => p.IterationName));
                // 13 is the 5 and 8 done points of Sprints 1 and 2 added up.
                Assert.Equal(13d, sunset[1].TotalDone);
                Assert.Equal(1000, budget.RootIterationPlannedBudget);
                Assert.Equal(500, budget.TotalActualBudget);
                // By the end of Sprint 2, 500 of the planned 1000 are spent, which is 50%.
                Assert.Equal(50d, ccf.Single(p => p.IterationName == "Sprint 2").ConsumedBudgetPercentage);
                Assert.Equal(1000d, evm.TotalBudget);
                Assert.Equal(500d, evm.BudgetUsed);
            }
        }
    }
}
