using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.FeatureStatus;
using Pelvorix.AldaVio.Core.Widget.ProjectName;
using Pelvorix.AldaVio.Core.Widget.ProjectStatus;
using Pelvorix.AldaVio.Core.Widget.TeamMembers;
using Pelvorix.AldaVio.Core.Widget.WorkItemStatus;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using TfsStandIn;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The dashboard and its widgets, through the Dashboard controller, and the
    /// presenter behind its gated page.
    /// </summary>
    public class DashboardTests : IDisposable
    {
        /// <summary>
        /// Both ids are read from the Phoenix project on each use, not kept between tests.
        /// </summary>
        private static string TeamId => TfsServer.Instance.FindProject("Phoenix").DefaultTeam.Id.ToString();

        private static string ProjectGuid => TfsServer.Instance.FindProject("Phoenix").Guid.ToString();

        /// <summary>
        /// The request that the page's URL helpers read, as the web access sets it.
        /// </summary>
        private static void Page() => HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so a request set by
        /// Page() never carries into the next test.
        /// </summary>
        public void Dispose() => HttpContext.Current = null;

        /// <summary>
        /// Checks the view name as well as the model type, because one model can come through
        /// different views. BurndownEditorViewModel, for example, comes through both
        /// BurndownWidgetEditor and SprintAreaWidgetEditor.
        /// </summary>
        private static T Partial<T>(ActionResult result, string view)
        {
            var partial = Assert.IsType<PartialViewResult>(result);
            Assert.Equal(view, partial.ViewName);
            return Assert.IsType<T>(partial.Model);
        }

        private static T Json<T>(ActionResult result) => Assert.IsType<T>(Assert.IsType<JsonResult>(result).Data);

        /// <summary>
        /// A list of the anonymous object that a JSON action answers with.
        /// </summary>
        private static IEnumerable<SelectListItem> List(ActionResult result, string name)
        {
            object data = Assert.IsType<JsonResult>(result).Data;
            return (IEnumerable<SelectListItem>)data.GetType().GetProperty(name).GetValue(data);
        }

        /// <summary>
        /// Saves the settings of widget w1 on the personal dashboard. The property names must match
        /// the action's parameters, since they become the request values. The ids stay 0 when a
        /// widget doesn't use them; velocity, for example, passes its sprints in iterations
        /// instead. team is the id sent in the settings, while atTeam names the team the request
        /// comes from.
        /// </summary>
        private static ActionResult Save(DomainContainer program, string action, int iterationId, int areaId = 0, int previousIterationId = 0, int previousAreaId = 0, string iterations = null, string atTeam = "Phoenix Team") =>
            program.Request("Dashboard", action, new { widgetId = "w1", dashboardName = "my", project = "Phoenix", team = TeamId, ignoreTeamClassification = false,
                iterationId, areaId, previousIterationId, previousAreaId, iterations }, "POST", team: atTeam);

        /// <summary>
        /// Reads widget w1 on the personal dashboard. previous asks for the reference sprint rather
        /// than the saved one.
        /// </summary>
        private static ActionResult Get(DomainContainer program, string action, string widgetId = "w1", bool previous = false, string atTeam = "Phoenix Team") =>
            program.Request("Dashboard", action, new { widgetId, dashboardName = "my", previous }, team: atTeam);

        /// <summary>
        /// Creates a version 2 widget on the team dashboard and returns its id. Page() comes first
        /// so that the action has a current request.
        /// </summary>
        private static string CreateV2(DomainContainer program, string type)
        {
            Page();
            var widget = Partial<WidgetViewModel>(program.Request("Dashboard", "CreateWidget", new { type, version = 2, dashboardName = "team" }, "POST"), "Widget");
            return widget.Id;
        }

        private static ActionResult SaveV2(DomainContainer program, string id, string configuration) =>
            program.Request("Dashboard", "SaveWidgetSettings", new { widgetId = id, widgetConfiguration = configuration, dashboardName = "team" }, "POST");

        /// <summary>
        /// Builds the widget configuration in the single-quoted form the action accepts; {{ and }}
        /// are literal braces. more must be empty or start with a comma: ", Show: 'team'" ends the
        /// text with "AreaId: '&lt;id&gt;', Show: 'team'}".
        /// </summary>
        private static string Configuration(string type, string iteration, string more) =>
            $"{{WidgetType: '{type}', ProjectGuid: '{ProjectGuid}', Team: '{TeamId}', IterationId: '{Seed.Iteration(iteration)}', AreaId: '{Seed.Area("Phoenix")}'{more}}}";

        /// <summary>
        /// GetData on the team dashboard, where the version 2 widgets live.
        /// </summary>
        private static ActionResult Data(DomainContainer program, string id) => program.Request("Dashboard", "GetData", new { widgetId = id, dashboardName = "team" });

        [Fact]
        public void TheDashboardIsGatedWhileItsPresenterBuildsThePersonalOrTeamDashboard()
        {
            using (var program = new DomainContainer())
            {
                // Without behindTheGate the page actions answer with the licence redirect. The
                // presenter below is therefore called directly to build the page past the gate.
                var redirect = Assert.IsType<RedirectToRouteResult>(program.Request("Dashboard", "Index"));
                Assert.Equal("InvalidLicense", redirect.RouteValues["controller"]);
                Assert.Equal("team", Assert.IsType<RedirectToRouteResult>(program.Request("Dashboard", "TeamDashboard")).RouteValues["dashboardName"]);
                Assert.Equal("my", Assert.IsType<RedirectToRouteResult>(program.Request("Dashboard", "MyDashboard")).RouteValues["dashboardName"]);

                Page();
                var dashboard = program.Resolve<IDashboardPresenter>().GetDashboardViewModel("team");

                Assert.Equal("team", dashboard.DashboardName);
                // A fresh team dashboard holds one widget, of type None.
                Assert.Equal(WidgetType.None, dashboard.WidgetViewModels.Single().Type);
            }
        }

        [Fact]
        public void TvModeIsTurnedOnAndOff()
        {
            using (var program = new DomainContainer())
            {
                Page();
                var presenter = program.Resolve<IDashboardPresenter>();

                // TV mode is stored rather than held in the request: the same presenter sees each
                // change on its next build.
                Assert.IsType<EmptyResult>(program.Request("Dashboard", "EnterTvMode", method: "POST"));
                Assert.True(presenter.GetDashboardViewModel("my").DashboardTvMode);
                program.Request("Dashboard", "ExitTvMode", method: "POST");
                Assert.False(presenter.GetDashboardViewModel("my").DashboardTvMode);
            }
        }

        [Fact]
        public void AWidgetIsAddedFromTheCatalogueAndOnlyAVersion2WidgetIsStored()
        {
            using (var program = new DomainContainer())
            {
                var dialog = Partial<AddWidgetDialogViewModel>(program.Request("Dashboard", "GetAddWidgetDialog"), "AddWidgetDialog");
                // TeamMembers is offered as version 2, the kind CreateV2 makes.
                Assert.Equal(2, dialog.ProjectStatsuWidgets.Single(w => w.Type == WidgetType.TeamMembers).Version);

                string id = CreateV2(program, "TeamMembers");
                // A version 1 widget still comes back as a view model, but only version 2 widgets
                // are stored, so the repository has nothing under this id.
                var hours = Partial<WidgetViewModel>(program.Request("Dashboard", "CreateWidget", new { type = "HourBurndownChart", version = 1, dashboardName = "team" }, "POST"), "Widget");

                var repository = program.Resolve<IWidgetRepository>();
                Assert.Equal("TeamMembersWidget", repository.GetWidget(id, WidgetConfigurationScope.Team).ViewName);
                Assert.Null(repository.GetWidget(hours.Id, WidgetConfigurationScope.Team));
            }
        }

        [Fact]
        public void TheLayoutIsSavedAndAWidgetRemoved()
        {
            using (var program = new DomainContainer())
            {
                string id = CreateV2(program, "ProjectStatus");
                // The positions are saved as the exact JSON string sent and read back unchanged.
                string positions = "[{\"Id\":\"" + id + "\",\"Type\":\"ProjectStatus\",\"Col\":2,\"Row\":3,\"Width\":2,\"Height\":3}]";

                program.Request("Dashboard", "SavePositions", new { serializedPositions = positions, dashboardName = "team" }, "POST");
                // Once removed, the widget is gone: GetData answers with an empty result.
                program.Request("Dashboard", "RemoveWidget", new { widgetId = id, dashboardName = "team", version = 2 }, "POST");

                // The presenter reads the layout back with the framework's JSON serializer, which
                // reads the web configuration: only a hosted request has it.
                Assert.Equal(positions, program.Context.DashboardSettings.GetWidgetPositions("team"));
                Assert.IsType<EmptyResult>(Data(program, id));
            }
        }

        [Fact]
        public void TheEditorsListTheTeamsAndTheChosenTeamsIterationsAndAreas()
        {
            using (var program = new DomainContainer())
            {
                // The Web Team's id, so the classification lists that team's iterations rather
                // than those of the team the request comes from.
                var webTeam = TfsServer.Instance.FindProject("Phoenix").Teams.Single(t => t.Name == "Web Team").Id.ToString();

                var teams = List(program.Request("Dashboard", "GetTeams", new { projectName = "Phoenix", ignoreTeamClassification = false }), "Teams");
                var iterations = List(program.Request("Dashboard", "GetClassification", new { projectName = "Phoenix", teamId = webTeam, ignoreTeamClassification = false }), "Iterations");

                Assert.Equal(new[] { "Phoenix Team", "Web Team", "Mobile Team" }, teams.Select(t => t.Text));
                Assert.Equal("Phoenix Team", teams.Single(t => t.Selected).Text);
                // Nested iterations are indented with bullets and spaces, which are trimmed before
                // comparing.
                Assert.Equal(new[] { "Release 1", "Sprint 3", "Sprint 4" }, iterations.Select(i => i.Text.Trim('•', ' ')));
            }
        }

        [Fact]
        public void APrintedWidgetShowsTheImageTheClientSent()
        {
            using (var program = new DomainContainer())
            {
                // The image data reaches the print view exactly as sent.
                var print = Assert.IsType<ViewResult>(program.Request("Dashboard", "PrintWidget", new { widgetId = "w1", title = "Burndown", subtitle = "Sprint 4", imageData = "data:image/png;base64,AA==" }, "POST"));

                Assert.Equal("Print", print.ViewName);
                Assert.Equal("data:image/png;base64,AA==", Assert.IsType<PrintViewModel>(print.Model).ImageData);
            }
        }

        [Fact]
        public void TheHourBurndownShowsTheSavedSprintOrItsReference()
        {
            using (var program = new DomainContainer())
            {
                // Sprint 2 in Phoenix is the saved sprint. Sprint 1 in Web is the reference that
                // previous: true reads and the editor shows.
                Save(program, "SaveHourBurndownSettings", Seed.Iteration(@"Release 1\Sprint 2"), Seed.Area("Phoenix"), Seed.Iteration(@"Release 1\Sprint 1"), Seed.Area("Web"));

                var chart = Json<CategorizedChartViewModel>(Get(program, "GetHourBurndownData"));
                var reference = Json<CategorizedChartViewModel>(Get(program, "GetHourBurndownData", previous: true));
                var editor = Partial<BurndownEditorViewModel>(Get(program, "GetHourBurndownEditor"), "BurndownWidgetEditor");

                Assert.Equal("Sprint 2 / Phoenix", chart.Subtitle);
                Assert.Equal(12d, chart.Series.Single(s => s.Id == "burndown").Points.First().Value);
                Assert.Equal("Sprint 1 / Web", reference.Subtitle);
                Assert.Equal(Seed.Iteration(@"Release 1\Sprint 1"), editor.ReferenceIteration);
            }
        }

        [Fact]
        public void TheStoryPointBurndownShowsTheSavedSprint()
        {
            using (var program = new DomainContainer())
            {
                int sprint2 = Seed.Iteration(@"Release 1\Sprint 2");
                // The reference is the same sprint, so only the saved sprint matters here.
                Save(program, "SaveStoryPointBurndownSettings", sprint2, Seed.Area("Phoenix"), sprint2, Seed.Area("Phoenix"));

                var chart = Json<CategorizedChartViewModel>(Get(program, "GetStoryPointBurndownData"));

                Assert.Equal("Sprint 2 / Phoenix", chart.Subtitle);
                // The burndown starts at 8 points and ends at 0.
                Assert.Equal(new double?[] { 8, 0 }, new[] { chart.Series[0].Points.First().Value, chart.Series[0].Points.Last().Value });
                Assert.Equal(sprint2, Partial<BurndownEditorViewModel>(Get(program, "GetStoryPointBurndownEditor"), "BurndownWidgetEditor").DefaultIteration);
            }
        }

        [Fact]
        public void TheVelocityChartShowsTheSavedSprints()
        {
            using (var program = new DomainContainer())
            {
                // Sprints go as a comma-separated list of ids in iterations. iterationId stays 0
                // because this chart reads the list.
                string sprints = string.Join(",", new[] { @"Release 1\Sprint 1", @"Release 1\Sprint 2" }.Select(s => Seed.Iteration(s)));
                Save(program, "SaveVelocityChartSettings", 0, Seed.Area("Phoenix"), iterations: sprints);

                var chart = Json<CategorizedChartViewModel>(Get(program, "GetVelocityChartData"));
                var editor = Partial<VelocityChartEditorViewModel>(Get(program, "GetVelocityChartEditor"), "VelocityChartWidgetEditor");

                Assert.Equal(new object[] { "Sprint 1", "Sprint 2" }, chart.Categories);
                Assert.Equal(new[] { "Sprint 1", "Sprint 2" }, editor.Iterations.Where(i => i.Selected).Select(i => i.Text.Trim('•', ' ')));
            }
        }

        [Fact]
        public void TheSunsetGraphShowsTheSprintsOfTheSavedRelease()
        {
            using (var program = new DomainContainer())
            {
                // Saving the release makes the graph plot each of its four sprints.
                Save(program, "SaveSunsetGraphSettings", Seed.Iteration("Release 1"), Seed.Area("Web"));

                var graph = Json<SunsetGraphViewModel>(Get(program, "GetSunsetGraphData"));

                Assert.Equal("Release 1 / Web", graph.Subtitle);
                Assert.Equal(new[] { "Sprint 1", "Sprint 2", "Sprint 3", "Sprint 4" }, graph.Points.Select(p => p.Label));
                Partial<BurndownEditorViewModel>(Get(program, "GetSunsetGraphEditor"), "SprintAreaWidgetEditor");
            }
        }

        /// <summary>
        /// Release 1 gets a planned budget of 1000 and Sprint 1 an actual spend of 300. Returns the
        /// release id for the widget settings.
        /// </summary>
        private static int Budgets(DomainContainer program)
        {
            var details = program.Resolve<IIterationDetailsRepository>();
            int release = Seed.Iteration("Release 1");
            details.SaveIterationDetails(new IterationDetails { IterationId = release, PlannedBudget = 1000 });
            details.SaveIterationDetails(new IterationDetails { IterationId = Seed.Iteration(@"Release 1\Sprint 1"), ActualBudget = 300 });
            return release;
        }

        [Fact]
        public void TheBudgetGraphComparesThePlannedAndSpentBudget()
        {
            using (var program = new DomainContainer())
            {
                Save(program, "SaveBudgetGraphSettings", Budgets(program));

                var graph = Json<BudgetGraphViewModel>(Get(program, "GetBudgetGraphData"));

                // Planned is the release's 1000, and Total is the 300 spent in Sprint 1.
                Assert.Equal(new[] { 1000, 300 }, new[] { graph.Planned, graph.Total });
                Assert.Equal(Seed.Iteration("Release 1"), Partial<SingleIterationEditorViewModel>(Get(program, "GetBudgetGraphEditor"), "SingleIterationEditor").SelectedIteration);
            }
        }

        [Fact]
        public void TheSunsetCcfShowsTheBudgetConsumedBySprint()
        {
            using (var program = new DomainContainer())
            {
                Save(program, "SaveSunsetCCFSettings", Budgets(program));

                var ccf = Json<SunsetCCFViewModel>(Get(program, "GetSunsetCCFData"));

                // 300 spent of 1000 planned: 300 / 1000 = 30 percent after Sprint 1.
                Assert.Equal(30d, ccf.Points.Single(p => p.Label == "Sprint 1").ConsumedBudgetPercentage);
                Partial<SingleIterationEditorViewModel>(Get(program, "GetSunsetCCFEditor"), "SingleIterationEditor");
            }
        }

        [Fact]
        public void TheSunsetEvmShowsTheBudgetAndItsValues()
        {
            using (var program = new DomainContainer())
            {
                Save(program, "SaveSunsetEVMSettings", Budgets(program));

                var evm = Partial<SunsetEVMViewModel>(Get(program, "GetSunsetEVMData"), "SunsetEVM");

                Assert.Equal("Release 1", evm.Subtitle);
                Assert.Contains("1,000", evm.TotalBudget);
                Partial<SingleIterationEditorViewModel>(Get(program, "GetSunsetEVMEditor"), "SingleIterationEditor");
            }
        }

        [Fact]
        public void TheWorkItemListSplitsTheSprintsOpenAndCompletedItems()
        {
            using (var program = new DomainContainer())
            {
                // Sprint 4 in Web, where 16 and 20 are the open items.
                Save(program, "SaveWorkItemListWidgetSettings", Seed.Iteration(@"Release 1\Sprint 4"), Seed.Area("Web"));

                var list = Partial<WorkItemListWidgetViewModel>(Get(program, "GetWorkItemListWidgetData"), "WorkItemListWidget");

                Assert.Equal("Sprint 4 / Web", list.Subtitle);
                Assert.Equal(new[] { 16, 20 }, list.UncompletedItems.Select(i => i.Id));
                Partial<BurndownEditorViewModel>(Get(program, "GetWorkItemListWidgetEditor"), "SprintAreaWidgetEditor");
            }
        }

        [Fact]
        public void TheSprintGoalShowsTheGoalOfTheSavedSprint()
        {
            using (var program = new DomainContainer())
            {
                int sprint4 = Seed.Iteration(@"Release 1\Sprint 4");
                program.Resolve<IIterationDetailsRepository>().SaveIterationDetails(new IterationDetails { IterationId = sprint4, SprintGoal = "Ship the cart" });
                // Saved from the Web Team, and the data is read as that team too.
                Save(program, "SaveSprintGoalSettings", sprint4, atTeam: "Web Team");

                var goal = Partial<SprintGoalViewModel>(Get(program, "GetSprintGoalData", atTeam: "Web Team"), "SprintGoalWidget");

                Assert.Equal(new[] { "Sprint 4", "Ship the cart" }, new[] { goal.Subtitle, goal.Goal });
                Assert.Equal(sprint4, Partial<SingleIterationEditorViewModel>(Get(program, "GetSprintGoalEditor"), "SingleIterationEditor").SelectedIteration);
            }
        }

        [Fact]
        public void TheProjectNameWidgetKeepsItsSettingsThroughTheGenericEndpoints()
        {
            using (var program = new DomainContainer())
            {
                string id = CreateV2(program, "ProjectName");
                // A new widget has no Show option until its settings are saved.
                Assert.Null(Partial<ProjectNameEditorViewModel>(program.Request("Dashboard", "GetEditor", new { widgetId = id, dashboardName = "team" }), "ProjectNameWidgetEditor").ShowOption);

                // Show: 'team' turns the team name on and the project name off.
                SaveV2(program, id, Configuration("ProjectName", @"Release 1\Sprint 4", ", Show: 'team'"));

                var name = Partial<ProjectNameWidgetViewModel>(Data(program, id), "ProjectNameWidget");
                Assert.Equal(new object[] { "Phoenix Team", "Sprint 4", false, true }, new object[] { name.Team, name.Iteration, name.ShowProjectName, name.ShowTeamName });
                Assert.Equal("team", Partial<ProjectNameEditorViewModel>(program.Request("Dashboard", "GetEditor", new { widgetId = id, dashboardName = "team" }), "ProjectNameWidgetEditor").ShowOption);
                // RefreshWidgetEditor builds the editor from the posted configuration, not the
                // stored one: Sprint 3 is posted here while Sprint 4 is saved.
                var refreshed = Json<ProjectNameEditorViewModel>(program.Request("Dashboard", "RefreshWidgetEditor",
                    new { widgetId = id, dashboardName = "team", widgetConfiguration = Configuration("ProjectName", @"Release 1\Sprint 3", "") }));
                Assert.Equal(Seed.Iteration(@"Release 1\Sprint 3").ToString(), refreshed.IterationId);
                // Paths that don't exist make both the iteration and the area fall back to the id
                // Seed.Area("Phoenix") gives. In this verbatim string \\ stays two characters,
                // which the JSON reader reads as one backslash.
                var removedPaths = Json<ProjectNameEditorViewModel>(program.Request("Dashboard", "RefreshWidgetEditor",
                    new { widgetId = id, dashboardName = "team", widgetConfiguration = $@"{{WidgetType: 'ProjectName', ProjectGuid: '{ProjectGuid}', Iteration: 'Phoenix\\Gone', Area: 'Phoenix\\Gone'}}" }));
                string project = Seed.Area("Phoenix").ToString();
                Assert.Equal(new[] { project, project }, new[] { removedPaths.IterationId, removedPaths.AreaId });
            }
        }

        [Fact]
        public void TheProjectStatusWidgetShowsWhatWasSaved()
        {
            using (var program = new DomainContainer())
            {
                string id = CreateV2(program, "ProjectStatus");
                // Project status needs no project, team or iteration; its configuration carries
                // only its own fields.
                SaveV2(program, id, "{WidgetType: 'ProjectStatus', Name: 'Shop launch', Stakeholders: 'Sales', Notes: 'On track', Status: 'green'}");

                var status = Partial<ProjectStatusWidgetViewModel>(Data(program, id), "ProjectStatusWidget");
                var editor = Partial<ProjectStatusEditorViewModel>(program.Request("Dashboard", "GetEditor", new { widgetId = id, dashboardName = "team" }), "ProjectStatusWidgetEditor");

                Assert.Equal(new[] { "Shop launch", "Sales", "On track", "green" }, new[] { status.Name, status.Stakeholders, status.Notes, status.Status });
                Assert.Equal("green", editor.Status);
                // The refreshed editor takes the posted status, red, over the saved green.
                var refreshed = Json<ProjectStatusEditorViewModel>(program.Request("Dashboard", "RefreshWidgetEditor",
                    new { widgetId = id, dashboardName = "team", widgetConfiguration = "{WidgetType: 'ProjectStatus', Status: 'red'}" }));
                Assert.Equal("red", refreshed.Status);
            }
        }

        [Fact]
        public void TheTeamMembersWidgetShowsCapacityAndAssignedHoursOfTheSprint()
        {
            using (var program = new DomainContainer())
            {
                string id = CreateV2(program, "TeamMembers");
                // ShowUnassignedHours makes the widget also total the hours assigned to no one.
                SaveV2(program, id, Configuration("TeamMembers", @"Release 1\Sprint 4", ", ActivateCapacityInfo: true, ShowUnassignedHours: true"));

                var members = Partial<TeamMembersWidgetViewModel>(Data(program, id), "TeamMembersWidget");

                var bob = members.Members.Single(m => m.Name == "Bob Builder");
                // Allocation is assigned hours over capacity: 14 / 50 = 28 percent. It is rounded
                // because the percentage can carry a fraction.
                Assert.Equal(new[] { 50m, 14m, 28m }, new[] { bob.Capacity, bob.AssignedHours, Math.Round(bob.AllocationPercentage) });
                Assert.Equal("Testing", bob.Role);
                Assert.Equal(6m, members.UnassignedHours);
                Assert.True(Partial<TeamMembersEditorViewModel>(program.Request("Dashboard", "GetEditor", new { widgetId = id, dashboardName = "team" }), "TeamMembersWidgetEditor").ActivateCapacityInfo);
            }
        }

        [Fact]
        public void TheWorkItemStatusWidgetListsTheChosenTypesOfTheSprint()
        {
            using (var program = new DomainContainer())
            {
                string id = CreateV2(program, "WorkItemStatus");
                SaveV2(program, id, Configuration("WorkItemStatus", @"Release 1\Sprint 4", ", WorkItemTypes: ['Product Backlog Item']"));

                var status = Partial<WorkItemStatusWidgetViewModel>(Data(program, id), "WorkItemStatusWidget");
                var editor = Partial<WorkItemStatusEditorViewModel>(program.Request("Dashboard", "GetEditor", new { widgetId = id, dashboardName = "team" }), "WorkItemStatusWidgetEditor");

                Assert.Equal(new[] { 16 }, status.Items.Select(i => i.Id));
                Assert.Equal(new[] { "Product Backlog Item" }, editor.WorkItemTypes.Where(t => t.Selected).Select(t => t.Value));
            }
        }

        [Fact]
        public void TheFeatureStatusWidgetCanBeAddedOnceProductManagementIsConfigured()
        {
            using (var program = new DomainContainer())
            {
                bool CanAdd() => Partial<AddWidgetDialogViewModel>(program.Request("Dashboard", "GetAddWidgetDialog"), "AddWidgetDialog")
                    .ProjectStatsuWidgets.Single(w => w.Type == WidgetType.FeatureStatus).CanAdd;
                // FeatureStatus can't be added until the project's product management levels are
                // set.
                Assert.False(CanAdd());
                program.Resolve<IProductManagementAdminService>().SaveProjectConfiguration("Phoenix", new ProductManagementConfiguration { SecondLevelWorkItemType = "Feature", TopLevelWorkItemType = "Epic" });
                Assert.True(CanAdd());

                // Moves work item 3 into Sprint 4, inside the Release 1 that the widget is set to,
                // so the release has a feature to list.
                program.Resolve<Pelvorix.AldaVio.Core.Tfs.IWorkItemDao>().ApplyChanges(new Pelvorix.AldaVio.Core.Tfs.ChangeWorkItemCommand(3).Set("System.IterationPath", @"Phoenix\Release 1\Sprint 4"));
                string id = CreateV2(program, "FeatureStatus");
                // MaxItemCount is sent as text and caps the list at one item.
                SaveV2(program, id, Configuration("FeatureStatus", "Release 1", ", States: ['New', 'In Progress'], MaxItemCount: '1'"));

                var features = Partial<FeatureStatusWidgetViewModel>(Data(program, id), "FeatureStatusWidget");
                var editor = Partial<FeatureStatusEditorViewModel>(program.Request("Dashboard", "GetEditor", new { widgetId = id, dashboardName = "team" }), "FeatureStatusWidgetEditor");

                Assert.Equal(new[] { "Product catalogue" }, features.Items.Select(i => i.Title));
                Assert.Equal(new[] { "New", "In Progress" }, editor.States.Where(s => s.Selected).Select(s => s.Value));
            }
        }

        [Fact]
        public void AWidgetWithoutSettingsShowsTheTeamsRootIterationAndAnIterationOutsideTheTeamFallsBackToIt()
        {
            using (var program = new DomainContainer())
            {
                // With nothing saved, the sunset graph falls back to the team's root iteration,
                // Release 1, and the project area.
                Assert.Equal("Release 1 / Phoenix", Json<SunsetGraphViewModel>(Get(program, "GetSunsetGraphData")).Subtitle);
                // The hour burndown has no such fallback: widget w2, with no settings, throws.
                Assert.Throws<InvalidOperationException>(() => Get(program, "GetHourBurndownData", "w2"));

                // Release 2 isn't among the team's iterations, so the sprint goal falls back to
                // Release 1.
                Save(program, "SaveSprintGoalSettings", Seed.Iteration("Release 2"));

                Assert.Equal("Release 1", Partial<SprintGoalViewModel>(Get(program, "GetSprintGoalData"), "SprintGoalWidget").Subtitle);
            }
        }

        [Fact]
        public void ANewTeamMembersWidgetListsTheMembersWithoutCapacityUntilASprintIsChosen()
        {
            using (var program = new DomainContainer())
            {
                string id = CreateV2(program, "TeamMembers");

                var members = Partial<TeamMembersWidgetViewModel>(Data(program, id), "TeamMembersWidget");

                // All three team members are listed, each with capacity 0 until a sprint is
                // chosen. Creating the widget already stored the project's guid in its
                // configuration.
                Assert.Equal(3, members.Members.Count);
                Assert.All(members.Members, m => Assert.Equal(0m, m.Capacity));
                Assert.Equal(ProjectGuid, program.Resolve<IWidgetRepository>().GetWidget(id, WidgetConfigurationScope.Team).GetConfiguration().ProjectGuid);
            }
        }

        [Fact]
        public void ABudgetWidgetWithoutBudgetsReportsIt()
        {
            using (var program = new DomainContainer())
            {
                // With no budget details saved, both budget widgets throw rather than show empty
                // charts.
                Assert.Throws<AldaVioException>(() => Get(program, "GetBudgetGraphData"));
                Assert.Throws<AldaVioException>(() => Get(program, "GetSunsetCCFData"));
            }
        }

        [Fact]
        public void AVersion2WidgetIsFoundOnlyOnItsOwnDashboard()
        {
            using (var program = new DomainContainer())
            {
                string id = CreateV2(program, "ProjectName");

                // Asked for on the personal dashboard, the team widget isn't found, and all three
                // actions answer with an empty result.
                Assert.IsType<EmptyResult>(program.Request("Dashboard", "GetData", new { widgetId = id, dashboardName = "my" }));
                Assert.IsType<EmptyResult>(program.Request("Dashboard", "GetEditor", new { widgetId = id, dashboardName = "my" }));
                Assert.IsType<EmptyResult>(program.Request("Dashboard", "RefreshWidgetEditor", new { widgetId = id, dashboardName = "my", widgetConfiguration = "{}" }));
                Assert.IsType<PartialViewResult>(Data(program, id));
            }
        }
    }
}
