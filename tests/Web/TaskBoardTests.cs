using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The sprint task board, through the SprintBacklog controllers on the
    /// seed's Phoenix Team, with Sprint 4 selected: #16 with tasks 17–19 and the bug #20 with task 21.
    /// </summary>
    public class TaskBoardTests
    {
        private static DomainContainer Sprint4()
        {
            var program = new DomainContainer();
            // The selected iteration stays in the container, so every later request on this
            // program sees Sprint 4.
            program.Request("SprintBacklog", "SelectIteration", new { iterationId = Seed.Iteration(@"Release 1\Sprint 4") }, "POST");
            return program;
        }

        private static ParentItemsViewModel Board(DomainContainer program, string controller = "SprintBacklog")
        {
            var result = Assert.IsType<ViewResult>(program.Request(controller, "RefreshCards"));
            return Assert.IsType<ParentItemsViewModel>(result.Model);
        }

        /// <summary>
        /// The card ids by column type, parents' rows and the other items together.
        /// </summary>
        internal static Dictionary<string, List<int>> Columns(ParentItemsViewModel board)
        {
            // The expedite lanes may be null and count as empty. Grouping by column type merges
            // all rows, so Sprint 4 gives "In Progress" [17] and "To Do" [18, 19, 21].
            return board.ParentItems.SelectMany(parent => parent.Columns).Concat(board.OtherWorkItems)
                .Concat(board.ExpediteParentItems?.SelectMany(parent => parent.Columns) ?? Enumerable.Empty<ColumnViewModel>())
                .Concat(board.ExpediteOtherWorkItems ?? Enumerable.Empty<ColumnViewModel>())
                .GroupBy(column => column.Type)
                .ToDictionary(group => group.Key, group => group.SelectMany(column => column.CardItems).Select(card => card.Id).ToList());
        }

        private static List<int> Parents(ParentItemsViewModel board) => board.ParentItems.Select(parent => parent.BacklogItem.Id).ToList();

        private static string State(DomainContainer program, int id) => program.Resolve<IBacklogItemRepository>().GetBacklogItem(id).State;

        [Fact]
        public void TheTaskBoardPageShowsTheSprintItsToolbarAndItsColumns()
        {
            using (var program = Sprint4())
            {
                var page = Assert.IsType<ViewResult>(program.Request("SprintBacklog", "Index", null, out _, behindTheGate: true));

                var model = Assert.IsType<TaskBoardViewModel>(page.Model);
                Assert.Equal("Sprint 4", model.ToolbarViewModel.Iterations.Single(item => item.Selected).Text);
                Assert.Equal(new[] { "To Do", "In Progress", "Done" }, model.ToolbarViewModel.ColumnHeaders.Select(header => header.ColumnType));
                Assert.Contains(model.ToolbarViewModel.TeamMembers, member => member.Value == "Carol Coder");
                Assert.Contains(model.BacklogItemConfiguration.VisibleWorkItemTypes, type => type.Name == "Task");
                Assert.NotNull(model.SprintGoalViewModel);
            }
        }

        [Fact]
        public void TheCardsSitUnderTheirParentInTheColumnOfTheirState()
        {
            using (var program = Sprint4())
            {
                var board = Board(program);

                // The parent rows come in backlog order, #16 before the bug #20.
                Assert.Equal(new[] { 16, 20 }, Parents(board));
                var columns = Columns(board);
                Assert.Equal(new[] { 17 }, columns["In Progress"]);
                // To Do spans both parent rows, so it is sorted before comparing.
                Assert.Equal(new[] { 18, 19, 21 }, columns["To Do"].OrderBy(id => id));
            }
        }

        [Fact]
        public void ACardMovedToAColumnTakesTheColumnsStateOrAnswersWithTheColumnWhenTheWorkflowRefuses()
        {
            using (var program = Sprint4())
            {
                // An accepted move answers with the CardItem partial showing the new state, and
                // the item is saved in that state.
                var card = Assert.IsType<ViewResult>(program.Request("SprintBacklog", "UpdateState", new { backlogItemId = 18, columnType = "In Progress" }, "POST"));
                Assert.Equal("CardItem", card.ViewName);
                Assert.Equal("In Progress", Assert.IsType<CardItemViewModel>(card.Model).State);
                Assert.Equal("In Progress", State(program, 18));

                // The bug may go back from Committed to Approved (To Do), but Approved > Done is no transition.
                program.Request("SprintBacklog", "UpdateState", new { backlogItemId = 20, columnType = "To Do" }, "POST");
                // A refused move answers JSON naming the column the card was dropped on, and the
                // item keeps its state.
                var refused = Assert.IsType<JsonResult>(program.Request("SprintBacklog", "UpdateState", new { backlogItemId = 20, columnType = "Done" }, "POST"));
                Assert.Equal("Done", Assert.IsType<Column>(refused.Data).ColumnType);
                Assert.Equal("Approved", State(program, 20));
            }
        }

        [Fact]
        public void ACardThatLeavesTheFilteredBoardAnswersEmpty()
        {
            using (var program = Sprint4())
            {
                // With completed items hidden, #19 leaves the board once Done, so the answer is
                // empty even though the state is saved.
                program.Request("SprintBacklog", "ToggleCompletedWorkItems");

                Assert.IsType<EmptyResult>(program.Request("SprintBacklog", "UpdateState", new { backlogItemId = 19, columnType = "Done" }, "POST"));
                Assert.Equal("Done", State(program, 19));
            }
        }

        [Fact]
        public void TheCardMenuChangesTheStateAndDeletesACard()
        {
            using (var program = Sprint4())
            {
                Assert.IsType<EmptyResult>(program.Request("SprintBacklog", "ChangeState", new { backlogItemId = 19, allowedState = "Done" }, "POST"));
                Assert.Equal("Done", State(program, 19));

                Assert.IsType<EmptyResult>(program.Request("SprintBacklog", "DeleteBacklogItem", new { backlogItemId = 21 }, "POST"));
                // Deleting sets the state to Removed rather than dropping the item, and the card
                // no longer shows on the board.
                Assert.Equal("Removed", State(program, 21));
                Assert.DoesNotContain(21, Columns(Board(program)).Values.SelectMany(ids => ids));
            }
        }

        [Fact]
        public void TheChildItemsPopupOffersTheTypesAParentTakes()
        {
            using (var program = Sprint4())
            {
                var popup = Assert.IsType<ViewResult>(program.Request("SprintBacklog", "GetChildItemsPopup", new { parentItemId = 16 }));

                Assert.Equal("ChildItemsPopup", popup.ViewName);
                var model = Assert.IsType<ChildItemsPopupViewModel>(popup.Model);
                Assert.Equal(16, model.ParentItem.Id);
                // Under #16 only a Task may be added as a child.
                Assert.Equal(new[] { "Task" }, model.AllowedLinks.Select(link => link.WorkItemType));
            }
        }

        [Fact]
        public void TheSelectionsAreKeptAndTheBoardFollowsIterationAndArea()
        {
            using (var program = Sprint4())
            {
                program.Request("SprintBacklog", "SelectArea", new { areaId = Seed.Area(@"Web\Frontend") }, "POST");
                // The member name arrives URL-encoded and is kept decoded, as the assertion on
                // ActiveUser shows.
                program.Request("SprintBacklog", "SelectTeamMember", new { teamMember = "Carol%20Coder" }, "POST");
                program.Request("SprintBacklog", "SelectTeamField", new { teamFieldValue = "Web" }, "POST");

                Assert.Equal(new[] { 16 }, Parents(Board(program)));
                var project = program.Context.Project;
                Assert.Equal("Carol Coder", project.ActiveUser);
                Assert.Equal("Web", project.TeamField);
                Assert.Equal(1, program.Context.View.CurrentStack);

                program.Request("SprintBacklog", "SelectIteration", new { iterationId = Seed.Iteration(@"Release 1\Sprint 1") }, "POST");
                // Area, member and team field stay selected, and under them Sprint 1 has no parent
                // rows.
                Assert.Empty(Parents(Board(program)));
                // Selecting the project itself as the iteration sets the root backlog's id.
                program.Request("SprintBacklog", "SelectIteration", new { iterationId = program.Context.Project.CurrentProject.Id }, "POST");
                Assert.Equal(program.Context.Project.RootBacklog.Id, program.Context.Project.IterationId);
            }
        }

        [Fact]
        public void ParentRowsExpandAndCollapseAndDoneOnesFallBackToCollapsed()
        {
            using (var program = Sprint4())
            {
                string Row(int id) => Board(program).ParentItems.Single(parent => parent.BacklogItem.Id == id).ExpandCollapseCssClass;

                Assert.Equal("expanded", Row(16));
                program.Request("SprintBacklog", "ToggleExpandCollapseParent", new { backlogItemId = 16 }, "POST");
                Assert.Equal("collapsed", Row(16));
                // Leading and trailing commas in the id list are accepted.
                program.Request("SprintBacklog", "ExpandAll", new { backlogItemIds = ",16,20," }, "POST");
                Assert.Equal("expanded", Row(16));
                program.Request("SprintBacklog", "CollapseAll", new { backlogItemIds = "16,20" }, "POST");
                Assert.Equal("collapsed", Row(20));
                // Rows that are not done are expanded, so #20, collapsed just before, ends up
                // expanded.
                program.Request("SprintBacklog", "CollapseDoneItems", new { backlogItemIds = "16,20" }, "POST");
                Assert.Equal("expanded", Row(20));
            }
        }

        [Fact]
        public void TheFiltersHideDoneItemsTypesOtherIterationsAndItemsChangedSinceYesterday()
        {
            using (var program = new DomainContainer())
            {
                // A fresh container with the whole release selected, so items from all of its
                // sprints are on the board.
                program.Request("SprintBacklog", "SelectIteration", new { iterationId = Seed.Iteration("Release 1") }, "POST");
                // Parents and cards both count as shown, so a hidden item is missing from both.
                List<int> Shown() => Parents(Board(program)).Concat(Columns(Board(program)).Values.SelectMany(ids => ids)).ToList();
                Assert.Contains(10, Shown());

                program.Request("SprintBacklog", "ToggleCompletedWorkItems");
                Assert.DoesNotContain(10, Shown());
                // Each filter is toggled back off before the next one, so every assertion tests
                // one filter alone.
                program.Request("SprintBacklog", "ToggleCompletedWorkItems");

                program.Request("SprintBacklog", "ToggleWorkItemTypeFilter", new { workItemType = "Task" }, "POST");
                Assert.DoesNotContain(17, Shown());
                program.Request("SprintBacklog", "SelectAllWorkItemTypes", null, "POST");
                Assert.Contains(17, Shown());

                program.Request("SprintBacklog", "ToggleChildIterationFilter");
                Assert.Equal(new[] { 22, 23, 24 }, Shown().OrderBy(id => id));
                program.Request("SprintBacklog", "ToggleChildIterationFilter");

                // Moving #15 marks it changed today, so the since-yesterday filter keeps it, keeps
                // #14 and hides #10 and #11.
                program.Request("SprintBacklog", "UpdateState", new { backlogItemId = 15, columnType = "Done" }, "POST");
                program.Request("SprintBacklog", "ToggleUnchangedSinceYesterdayFilter");
                Assert.Contains(15, Shown());
                Assert.Contains(14, Shown());
                Assert.DoesNotContain(11, Shown());
                Assert.DoesNotContain(10, Shown());
                program.Request("SprintBacklog", "ToggleUnchangedSinceYesterdayFilter");

                program.Request("SprintBacklog", "ToggleUnmappedWorkItemsFilter");
                Assert.True(program.Context.Filters.UnmappedWorkItemsFilterActivated());
            }
        }

        [Fact]
        public void TheBurndownsCountTheSprintsRemainingHoursAndPoints()
        {
            using (var program = Sprint4())
            {
                var hours = Assert.IsType<CategorizedChartViewModel>(Assert.IsType<JsonResult>(program.Request("SprintBacklog", "GetHourBurndownData")).Data);
                var points = Assert.IsType<CategorizedChartViewModel>(Assert.IsType<JsonResult>(program.Request("SprintBacklog", "GetStoryPointBurndownData")).Data);

                // The first burndown point is the sprint's remaining work: 14 + 10 + 6 + 3 = 33
                // hours and 8 + 2 = 10 story points.
                Assert.Equal(14d + 10 + 6 + 3, hours.Series.Single(serie => serie.Id == "burndown").Points[0].Value);
                Assert.Equal(8d + 2, points.Series.Single(serie => serie.Id == "burndown").Points[0].Value);
                // Each category has exactly one point in the series.
                Assert.Equal(hours.Categories.Count, hours.Series[0].Points.Count);
            }
        }

        [Fact]
        public void AFieldEditedOnACardIsSavedAndAnsweredAsTheCardShowsIt()
        {
            using (var program = Sprint4())
            {
                var result = Assert.IsType<JsonResult>(program.Request("SprintBacklogInPlaceEditor", "SaveEditableValue",
                    new { id = 18, referenceName = "Microsoft.VSTS.Scheduling.RemainingWork", value = "7" }, "POST"));

                // The answer is an anonymous object, read by reflection. The value comes back
                // formatted with label and unit, and the field is stored as the number 7.
                Assert.Equal("Remaining Work 7 h", result.Data.GetType().GetProperty("value").GetValue(result.Data));
                Assert.Equal(7d, program.Resolve<IBacklogItemRepository>().GetBacklogItem(18).Fields["Microsoft.VSTS.Scheduling.RemainingWork"].Value);

                var activity = Assert.IsType<JsonResult>(program.Request("SprintBacklogInPlaceEditor", "SaveEditableValue",
                    new { id = 18, referenceName = "Microsoft.VSTS.Common.Activity", value = "Testing" }, "POST"));
                // Only the start is compared, since more text may follow the value.
                Assert.StartsWith("Activity Testing", (string)activity.Data.GetType().GetProperty("value").GetValue(activity.Data));
            }
        }
    }
}
