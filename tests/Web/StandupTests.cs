using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Daily;
using Pelvorix.AldaVio.Core.Daily.Configuration;
using Pelvorix.AldaVio.Core.Daily.History;
using Pelvorix.AldaVio.Core.Daily.Models;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The daily stand-up: its API and burndown controllers, and the services behind its gated screen.
    /// </summary>
    public class StandupTests
    {
        /// <summary>
        /// Ids are looked up once from the seed paths. Sprint 3 has dates and history for the
        /// burndowns.
        /// </summary>
        private static readonly int Sprint3 = Seed.Iteration(@"Release 1\Sprint 3");
        private static readonly int Sprint4 = Seed.Iteration(@"Release 1\Sprint 4");

        /// <summary>
        /// Data is an anonymous object, so the named property is read by reflection. A misspelt
        /// name gives a null from GetProperty and a NullReferenceException instead of a failed
        /// assertion.
        /// </summary>
        private static object Data(ActionResult result, string name = null)
        {
            var data = Assert.IsType<JsonResult>(result).Data;
            return name == null ? data : data.GetType().GetProperty(name).GetValue(data);
        }

        /// <summary>
        /// Requests go to the DailyApi controller as the Phoenix Team unless another team is named.
        /// </summary>
        private static ActionResult Daily(DomainContainer program, string action, object values = null, string method = "GET", string team = "Phoenix Team") =>
            program.Request("DailyApi", action, values, method, team: team);

        private static IEnumerable<int> Ids(ActionResult result, string name) => ((IEnumerable<DailyWorkItem>)Data(result, name)).Select(i => i.Id);

        [Fact]
        public void TheStandupScreenShowsTheProjectsColoursAndConfiguration()
        {
            using (var program = new DomainContainer())
            {
                var project = program.Context.Project.CurrentProject;
                var daily = program.Resolve<DailyFacade>();

                Assert.Equal(new[] { "Product Backlog Item", "Bug", "Task" }, daily.GetWorkItemColors(project.Guid).Select(c => c.WorkItemType));
                // By default the In Progress state maps to the InProgress section.
                Assert.Equal(DailyConfiguration.InProgress, daily.GetConfiguration(project.Name).StateSections["In Progress"]);
            }
        }

        [Fact]
        public void TheRequirementsOfASprintComeWithTheirTasksAndOneCanBeAskedFor()
        {
            using (var program = new DomainContainer())
            {
                Assert.Equal(new[] { 16, 20 }, Ids(Daily(program, "GetBacklogItems", new { iterationId = Sprint4 }), "backlog"));

                // Asking for one requirement returns it alone, with its tasks as children.
                var one = ((IEnumerable<DailyWorkItem>)Data(Daily(program, "GetSelectedBacklogItems", new { requirementId = 16, iterationId = Sprint4 }), "backlog")).Single();
                Assert.Equal(new[] { 17, 18, 19 }, one.Children.Select(c => c.Id));
            }
        }

        [Fact]
        public void TheSprintSummaryImpedimentsAndBlockedTasksAreGiven()
        {
            using (var program = new DomainContainer())
            {
                Assert.Equal("Sprint 4", Assert.IsType<SprintSummary>(Data(Daily(program, "GetSprintSummary", new { iterationId = Sprint4 }))).Name);
                Assert.Equal(new[] { 28 }, Ids(Daily(program, "GetImpediments", new { iterationId = Sprint4 }), "impediments"));
                Assert.Equal(new[] { 18 }, Ids(Daily(program, "GetBlockedTasks", new { iterationId = Sprint4 }), "blockedTasks"));
            }
        }

        [Fact]
        public void TheFiltersSelectTheLastSavedIterationAndArea()
        {
            using (var program = new DomainContainer())
            {
                int frontend = Seed.Area(@"Web\Frontend");
                // The saved iteration and area become the selections the filters return.
                Daily(program, "SaveIteration", new { iterationId = Sprint4 }, "POST");
                Daily(program, "SaveArea", new { areaId = frontend }, "POST");

                var filters = Data(Daily(program, "GetFilters"));
                SelectionList Filter(string name) => (SelectionList)filters.GetType().GetProperty(name).GetValue(filters);
                Assert.Equal(Sprint4, Filter("Iterations").Selection.Id);
                Assert.Equal(frontend, Filter("Areas").Selection.Id);
            }
        }

        [Fact]
        public void TheTeamColoursAndTemplateStatesAreGiven()
        {
            using (var program = new DomainContainer())
            {
                var team = Assert.IsType<Team>(Data(Daily(program, "GetTeam")));
                Assert.Equal(new[] { "Alice Admin", "Bob Builder", "Carol Coder" }, team.Members.Select(m => m.Name));
                Assert.Contains(((IEnumerable<WorkItemDisplayConfiguration>)Data(Daily(program, "GetWorkItemColors"), "workItemColors")), c => c.WorkItemType == "Task");
                Assert.Contains(((IEnumerable<TemplateStatus>)Data(Daily(program, "GetTemplateStatuses"), "templateStatuses")), s => s.WorkItemType == "Impediment" && s.State == "Open");
            }
        }

        [Fact]
        public void TheConfigurationIsSavedForTheTeamAndReadBack()
        {
            using (var program = new DomainContainer())
            {
                // The saved sections replace the whole map, so Approved is the only key left.
                Daily(program, "SaveConfiguration", new { dailyConfiguration = "{\"StateSections\":{\"Approved\":\"ToDo\"}}" }, "POST");

                var saved = Assert.IsType<DailyConfiguration>(Data(Daily(program, "GetConfiguration")));
                Assert.Equal(new[] { "Approved" }, saved.StateSections.Keys);
                // The configuration is kept per team: the Web Team still maps Approved to
                // InProgress.
                var other = Assert.IsType<DailyConfiguration>(Data(Daily(program, "GetConfiguration", team: "Web Team")));
                Assert.Equal(DailyConfiguration.InProgress, other.StateSections["Approved"]);
            }
        }

        [Fact]
        public void TheHistoryOfARequirementHoldsItsTasksChanges()
        {
            using (var program = new DomainContainer())
            {
                // The state change happens first so that it shows in the history.
                Daily(program, "SetWorkItemState", new { workItemId = 17, state = "Done" }, "POST");

                // Blanks and empty entries in the id list are skipped, leaving 16 and 20 in order.
                var history = ((IList<HistoricInformation>)Data(Daily(program, "GetHistoricInformation", new { workItemIds = " 16, ,20," }), "history"));

                Assert.Equal(new[] { 16, 20 }, history.Select(h => h.Id));
                // A requirement's history holds the changes of its tasks, here task 17.
                Assert.Contains(history[0].StateChanges, c => c.WorkItemId == 17 && (string)c.OldValue == "In Progress" && (string)c.NewValue == "Done");
                Assert.Contains(history[0].RemainingWorkChanges, c => c.WorkItemId == 18);
            }
        }

        [Fact]
        public void ATaskTakesAnAssigneeAndAStateAndAStateTheWorkflowRefusesAnswersBadRequest()
        {
            using (var program = new DomainContainer())
            {
                // On success SetAssignee answers an object with no properties.
                Assert.Empty(Data(Daily(program, "SetAssignee", new { workItemId = 19, assigneeName = "Bob Builder" }, "POST")).GetType().GetProperties());
                Daily(program, "SetAssigneeAndState", new { workItemId = 21, assigneeName = "Alice Admin", state = "In Progress" }, "POST");
                var api = program.Resolve<DailyApiController>();
                // The controller is given a real HttpContext so the status code and description it
                // sets can be read after the call.
                var http = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
                api.ControllerContext = new ControllerContext(new HttpContextWrapper(http), new RouteData(), api);

                // Done is refused for item 22. The action answers an empty result and passes the
                // workflow error on as the description.
                Assert.IsType<EmptyResult>(api.SetWorkItemState(22, "Done"));

                var store = program.Context.WorkItemStore;
                Assert.Equal("Bob Builder", store.GetWorkItem(19)["System.AssignedTo"]);
                Assert.Equal(new object[] { "Alice Admin", "In Progress" }, new[] { store.GetWorkItem(21)["System.AssignedTo"], store.GetWorkItem(21).State });
                Assert.Equal(400, http.Response.StatusCode);
                Assert.StartsWith("TF237124", http.Response.StatusDescription);
                // The refused change leaves item 22 in Approved.
                Assert.Equal("Approved", store.GetWorkItem(22).State);
            }
        }

        [Fact]
        public void TheBurndownsAndTheCompletionOfAPastSprintAreGiven()
        {
            using (var program = new DomainContainer())
            {
                // The root area takes in every area of the project.
                var values = new { iterationId = Sprint3, areaId = program.Context.Project.RootArea.Id };

                var hours = Assert.IsType<CategorizedChartViewModel>(Data(program.Request("BurndownApi", "GetHourBurndownData", values)));
                var points = Assert.IsType<CategorizedChartViewModel>(Data(program.Request("BurndownApi", "GetStoryPointBurndownData", values)));
                var statistics = Assert.IsType<BurndownStatistics>(Data(program.Request("BurndownApi", "GetBurndownStatistics", values)));

                Assert.Equal(new[] { "burndown", "ideal", "projection" }, hours.Series.Select(s => s.Id));
                // Remaining hours fall from 10 to 4, so 6 of 10 hours are done: 60 percent.
                Assert.Equal(new double?[] { 10, 4 }, new[] { hours.Series[0].Points.First().Value, hours.Series[0].Points.Last().Value });
                // Both charts share the same categories, one point for each.
                Assert.Equal(hours.Categories.Count, points.Series[0].Points.Count);
                Assert.Equal(new double[] { 6, 10, 60 }, new[] { statistics.HoursCompleted, statistics.TotalHours, statistics.PercentHoursCompleted });
            }
        }

        [Fact]
        public void AnIterationWithoutDatesHasNoHourBurndownAndNoHourTotal()
        {
            using (var program = new DomainContainer())
            {
                int release = Seed.Iteration("Release 1");
                var api = program.Resolve<BurndownApiController>();
                var http = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
                api.ControllerContext = new ControllerContext(new HttpContextWrapper(http), new RouteData(), api);

                // Release 1 has no dates, so the hour burndown is refused with 400 and a message
                // naming the iteration.
                Assert.IsType<EmptyResult>(api.GetHourBurndownData(release, program.Context.Project.RootArea.Id));
                Assert.Equal(400, http.Response.StatusCode);
                Assert.Equal("The iteration Release 1 has no start and end dates.", http.Response.StatusDescription);

                // Statistics still answer without dates or an area. With a total of 0 the
                // percentage is 0, not the NaN that 0 / 0 gives for doubles.
                var statistics = Assert.IsType<BurndownStatistics>(Data(program.Request("BurndownApi", "GetBurndownStatistics", new { iterationId = release })));
                Assert.Equal(new double[] { 0, 0 }, new[] { statistics.TotalHours, statistics.PercentHoursCompleted });
            }
        }
    }
}
