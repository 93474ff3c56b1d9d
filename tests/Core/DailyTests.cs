using System;
using System.Linq;
using Pelvorix.AldaVio.Core.Daily;
using Pelvorix.AldaVio.Core.Daily.Configuration;
using Pelvorix.AldaVio.Tests.Support;
using TfsStandIn;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Core
{
    public class DailyTests
    {
        /// <summary>
        /// First throws if the Phoenix project has no team of that name, so a renamed seed team
        /// fails here rather than in an assertion.
        /// </summary>
        private static Guid Team(string name) => TfsServer.Instance.FindProject("Phoenix").Teams.First(t => t.Name == name).Id;

        [Fact]
        public void RequirementsComeWithTheirTasksAndTheBlockedTasksAndImpedimentsApart()
        {
            using (var program = new DomainContainer())
            {
                var daily = program.Resolve<DailyFacade>();
                int sprint4 = Seed.Iteration(@"Release 1\Sprint 4");

                var requirements = daily.GetWorkItems("Phoenix", sprint4, null, Team("Phoenix Team")).ToList();

                Assert.Equal(new[] { 16, 20 }, requirements.Select(r => r.Id).OrderBy(i => i));
                Assert.Equal(new[] { 17, 18, 19 }, requirements.Single(r => r.Id == 16).Children.Select(c => c.Id).OrderBy(i => i));
                Assert.Equal(new[] { 18 }, daily.GetBlockedTasks("Phoenix", sprint4, null, Team("Phoenix Team")).Select(t => t.Id));
                Assert.Equal(new[] { 28 }, daily.GetImpediments("Phoenix", sprint4, null, Team("Phoenix Team")).Select(t => t.Id));
                // With the Web\Frontend area added, only requirement 16 remains out of the 16 and
                // 20 found without it.
                Assert.Equal(new[] { 16 }, daily.GetWorkItems("Phoenix", sprint4, Seed.Area(@"Web\Frontend"), Team("Phoenix Team")).Select(r => r.Id));
            }
        }

        [Fact]
        public void TheSprintSummaryCountsWorkingDays()
        {
            using (var program = new DomainContainer())
            {
                var summary = program.Resolve<DailyFacade>().GetSprintSummary("Phoenix", Seed.Iteration(@"Release 1\Sprint 4"));

                Assert.Equal("Sprint 4", summary.Name);
                Assert.Equal(10, summary.WorkingDays);
                // DayOfWeek counts Sunday as 0, so adding 6 modulo 7 makes Monday 0 and Sunday 6,
                // e.g. Wednesday gives (3 + 6) % 7 = 2.
                int daysIntoTheWeek = ((int)DateTime.Today.DayOfWeek + 6) % 7;
                // The expectation is five working days plus those left this week: on Wednesday 5 +
                // (5 - 2) = 8, and on Saturday or Sunday Math.Max keeps it at 5.
                Assert.Equal(5 + Math.Max(0, 5 - daysIntoTheWeek), summary.WorkingDaysRemaining);
            }
        }

        [Fact]
        public void TheHistoryShowsTheStateChangesAndAMoveBack()
        {
            using (var program = new DomainContainer())
            {
                var daily = program.Resolve<DailyFacade>();
                daily.SetWorkItemState(16, "Approved");
                var configuration = daily.GetConfiguration("Phoenix");
                // The mapping is saved before the history is read, so the change to Approved is
                // read with Approved in the to-do section.
                configuration.StateSections["Approved"] = DailyConfiguration.ToDo;
                daily.SaveConfiguration(configuration);

                var history = daily.GetHistoricInformation("Phoenix", new[] { 16 }).Single();

                Assert.Contains(history.StateChanges, change => (string)change.NewValue == "Approved");
                Assert.Contains(history.MovedBack, change => (string)change.NewValue == "Approved");
                Assert.Equal(DailyConfiguration.ToDo, daily.GetConfiguration("Phoenix").StateSections["Approved"]);
            }
        }

        [Fact]
        public void AStateTheWorkflowRefusesIsNotSet()
        {
            using (var program = new DomainContainer())
            {
                var daily = program.Resolve<DailyFacade>();
                // Any exception type passes; the refused state is not checked further here.
                Assert.ThrowsAny<Exception>(() => daily.SetWorkItemState(22, "Done"));
                daily.SetWorkItemAssigneeAndState(19, "Carol Coder", "In Progress");
                // The task is read back through the DAO, so the assertion checks the stored state.
                var task = program.Resolve<Pelvorix.AldaVio.Core.Tfs.IWorkItemDao>().Get(19);
                Assert.Equal("In Progress", task.State);
            }
        }
    }
}
