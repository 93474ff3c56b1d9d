using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;
using Pelvorix.Licensing.AldaVio4;
using Xunit;
using FeatureConstants = Pelvorix.AldaVio.Domain.Services.Licensing.FeatureConstants;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The custom boards, through the CustomBoards, FastTrack and
    /// FastTrackInPlaceEditor controllers. The board is set up as an administrator does: the fast
    /// track field that the configuration names is added to the work item types, a board with its
    /// columns is saved, and Sprint 4 is given that board.
    /// </summary>
    public class CustomBoardTests
    {
        /// <summary>
        /// The board keeps a card's column under this field: after a move, FastTrackState holds the
        /// column name. A plain container lacks the field, and the older board then reports
        /// NoFastTrackStateFieldDefined first.
        /// </summary>
        private const string FastTrackField = "AldaVio.FastTrackState";

        /// <summary>
        /// One state per work item type for a column: backlog items and bugs share the first state,
        /// and tasks take the second.
        /// </summary>
        private static List<FastTrackColumnState> States(string backlogItem, string task) => new List<FastTrackColumnState>
        {
            new FastTrackColumnState { WorkItemType = "Product Backlog Item", SelectedState = backlogItem },
            new FastTrackColumnState { WorkItemType = "Bug", SelectedState = backlogItem },
            new FastTrackColumnState { WorkItemType = "Task", SelectedState = task }
        };

        /// <summary>
        /// Returns new objects on every call, so the board saved in FlowBoard and the team
        /// configuration saved in the older-board test never share a list. The tests rely on these
        /// values: Doing's maximum of 3 is its header's MaximumItems, Doing assigns a card, and
        /// Finished clears the assignee.
        /// </summary>
        private static List<FastTrackColumn> FlowColumns() => new List<FastTrackColumn>
        {
            new FastTrackColumn { Name = "Ready", MaximumLimit = 5, States = States("Approved", "To Do") },
            new FastTrackColumn { Name = "Doing", MinimumLimit = 1, MaximumLimit = 3, AssignmentOption = FastTrackColumnAssignmentOption.Assign, States = States("Committed", "In Progress") },
            new FastTrackColumn { Name = "Finished", AssignmentOption = FastTrackColumnAssignmentOption.Unassign, States = States("Done", "Done") }
        };

        /// <summary>
        /// A container with the Flow board in force for Sprint 4; the caller owns it and must
        /// dispose it. The closing SelectIteration makes Sprint 4 the iteration that later requests
        /// read.
        /// </summary>
        private static DomainContainer FlowBoard()
        {
            var program = new DomainContainer();
            foreach (var type in new[] { "Product Backlog Item", "Bug", "Task" })
                program.Context.Project.CurrentProject.AddFieldToWorkItemType(type, FastTrackField, "Fast Track State", "String");
            var boards = program.Resolve<IFastTrackBoardRepository>();
            var board = boards.Create();
            board.Name = "Flow";
            board.Columns = FlowColumns();
            boards.Save(board);
            int sprint4 = Seed.Iteration(@"Release 1\Sprint 4");
            // The board belongs to the sprint through the BoardId in its iteration details. An
            // iteration with no such link shows the select board message instead.
            program.Resolve<IIterationDetailsRepository>().SaveIterationDetails(new IterationDetails { IterationId = sprint4, BoardId = board.Id });
            program.Request("CustomBoards", "SelectIteration", new { iterationId = sprint4 }, "POST");
            return program;
        }

        /// <summary>
        /// Reads the board through RefreshCards on either controller: FastTrack is the older board,
        /// and CustomBoards is the default.
        /// </summary>
        private static ParentItemsViewModel Board(DomainContainer program, string controller = "CustomBoards")
        {
            var result = Assert.IsType<ViewResult>(program.Request(controller, "RefreshCards"));
            return Assert.IsType<ParentItemsViewModel>(result.Model);
        }

        /// <summary>
        /// Every id the board shows anywhere: ordinary and expedited parent rows plus the cards in
        /// all columns. Presence checks therefore don't depend on the row or the column.
        /// </summary>
        private static List<int> Shown(DomainContainer program)
        {
            var board = Board(program);
            return board.ParentItems.Concat(board.ExpediteParentItems).Select(parent => parent.BacklogItem.Id)
                .Concat(TaskBoardTests.Columns(board).Values.SelectMany(ids => ids)).ToList();
        }

        private static IBacklogItem Item(DomainContainer program, int id) => program.Resolve<IBacklogItemRepository>().GetBacklogItem(id);

        [Fact]
        public void TheCustomBoardPageShowsTheSprintAndTheIterationAndAreaTrees()
        {
            using (var program = FlowBoard())
            {
                var page = Assert.IsType<ViewResult>(program.Request("CustomBoards", "Index", null, out _, behindTheGate: true));

                var model = Assert.IsType<FastTrackViewModel>(page.Model);
                Assert.Equal("Sprint 4", model.ToolbarViewModel.Iterations.Single(item => item.Selected).Text);
                Assert.Equal("Phoenix", model.CustomSelectionViewModel.Areas.Text);
                Assert.NotNull(model.CustomSelectionViewModel.Iterations);
                Assert.NotNull(model.SprintGoalViewModel);
                Assert.Equal(FeatureConstants.FastTrack, model.LicensingViewModel.FeatureId);
            }
        }

        [Fact]
        public void TheCardsSitInTheBoardsColumnsByTheStatesTheColumnsMap()
        {
            using (var program = FlowBoard())
            {
                var board = Board(program);

                Assert.Equal("Flow", board.ColumnHeaders.BoardConfiguration);
                Assert.Equal(new[] { "Ready", "Doing", "Finished" }, board.ColumnHeaders.Select(header => header.ColumnType));
                Assert.Equal(3, board.ColumnHeaders[1].MaximumItems);
                var columns = TaskBoardTests.Columns(board);
                Assert.Equal(new[] { 17 }, columns["Doing"]);
                // Only which cards sit in Ready is checked, not the order the board lists them in.
                Assert.Equal(new[] { 18, 19, 21 }, columns["Ready"].OrderBy(id => id));
                Assert.False(board.ShowSelectBoardMessage);
            }
        }

        [Fact]
        public void AnIterationWithoutABoardShowsTheSelectBoardMessage()
        {
            using (var program = FlowBoard())
            {
                // Sprint 3 has no board linked, so switching to it leaves no columns.
                program.Request("CustomBoards", "SelectIteration", new { iterationId = Seed.Iteration(@"Release 1\Sprint 3") }, "POST");

                var board = Board(program);

                Assert.True(board.ShowSelectBoardMessage);
                Assert.Empty(board.ColumnHeaders);
            }
        }

        [Fact]
        public void ACardMovedToABoardColumnTakesItsStateAndItsAssignment()
        {
            using (var program = FlowBoard())
            {
                // Moving 19 to Doing gives it the state Doing maps for its type. It also assigns
                // the card, because Doing's option is Assign, and writes the column name into the
                // fast track field. The card comes back as the CardItem partial.
                var card = Assert.IsType<ViewResult>(program.Request("CustomBoards", "UpdateState", new { backlogItemId = 19, columnType = "Doing" }, "POST"));

                Assert.Equal("CardItem", card.ViewName);
                Assert.Equal("In Progress", Assert.IsType<CardItemViewModel>(card.Model).State);
                Assert.Equal("In Progress", Item(program, 19).State);
                Assert.Equal("Alice Admin", Item(program, 19).AssignedTo);
                Assert.Equal("Doing", Item(program, 19).FastTrackState);

                // Finished unassigns: AssignedTo becomes an empty string, not null. Done is the
                // state Finished maps for every type.
                program.Request("CustomBoards", "UpdateState", new { backlogItemId = 17, columnType = "Finished" }, "POST");
                Assert.Equal("Done", Item(program, 17).State);
                Assert.Equal(string.Empty, Item(program, 17).AssignedTo);
                Assert.Contains(17, TaskBoardTests.Columns(Board(program))["Finished"]);
            }
        }

        [Fact]
        public void AnExpeditedCardMovesToTheExpediteRowsAndBack()
        {
            using (var program = FlowBoard())
            {
                // ToggleExpedite answers with an empty result and flips the flag, so a second call
                // undoes the first. An expedited parent leaves the ordinary rows, and 20 is then
                // the only one left there.
                Assert.IsType<EmptyResult>(program.Request("CustomBoards", "ToggleExpedite", new { backlogItemId = 16 }, "POST"));

                Assert.True(Item(program, 16).IsExpedite);
                var board = Board(program);
                Assert.Equal(new[] { 16 }, board.ExpediteParentItems.Select(parent => parent.BacklogItem.Id));
                Assert.Equal(new[] { 20 }, board.ParentItems.Select(parent => parent.BacklogItem.Id));

                program.Request("CustomBoards", "ToggleExpedite", new { backlogItemId = 16 }, "POST");
                Assert.Empty(Board(program).ExpediteParentItems);
            }
        }

        [Fact]
        public void TheCardActionsChangeTheStateDeleteAndOfferChildTypes()
        {
            using (var program = FlowBoard())
            {
                // The children popup answers the same way through both controllers.
                foreach (var controller in new[] { "CustomBoards", "FastTrack" })
                {
                    var popup = Assert.IsType<ViewResult>(program.Request(controller, "GetChildItemsPopup", new { parentItemId = 20 }));
                    Assert.Equal("ChildItemsPopup", popup.ViewName);
                    Assert.Equal(20, Assert.IsType<ChildItemsPopupViewModel>(popup.Model).ParentItem.Id);
                }

                program.Request("CustomBoards", "ChangeState", new { backlogItemId = 18, allowedState = "In Progress" }, "POST");
                Assert.Equal("In Progress", Item(program, 18).State);
                // Deleting doesn't remove the item: it still loads, with the state Removed, and
                // drops off the board. Both controllers delete the same way.
                program.Request("CustomBoards", "DeleteBacklogItem", new { backlogItemId = 19 }, "POST");
                program.Request("FastTrack", "DeleteBacklogItem", new { backlogItemId = 21 }, "POST");
                Assert.Equal("Removed", Item(program, 19).State);
                Assert.Equal("Removed", Item(program, 21).State);
                Assert.DoesNotContain(19, Shown(program));
            }
        }

        [Fact]
        public void TheIterationAndAreaFilterShowsTheChosenNodesUntilItIsTurnedOff()
        {
            using (var program = FlowBoard())
            {
                string sprint4 = Seed.Iteration(@"Release 1\Sprint 4").ToString();
                // Ids go as a JSON array of quoted strings; an iteration id of 42 would be sent as
                // ["42"].
                program.Request("CustomBoards", "SaveSelectedIterationsAndAreasFilter",
                    new { iterationIds = "[\"" + sprint4 + "\"]", areaIds = "[\"" + Seed.Area(@"Web\Frontend") + "\"]" }, "POST");

                var filter = Assert.IsType<FilterIterationsAndAreasViewModel>(Assert.IsType<JsonResult>(program.Request("CustomBoards", "GetSelectedIterationsAndAreasFilter")).Data);
                Assert.True(filter.SelectedIterationsAndAreasFilterActivated);
                Assert.Equal(new[] { Seed.Area(@"Web\Frontend") }, filter.AreasFilter);
                // Item 20 lies outside Web\Frontend but inside Web, as the selection test below
                // also shows.
                Assert.DoesNotContain(20, Shown(program));

                program.Request("CustomBoards", "DeactivateSelectedIterationsAndAreasfilters");
                Assert.False(Assert.IsType<FilterIterationsAndAreasViewModel>(Assert.IsType<JsonResult>(program.Request("CustomBoards", "GetSelectedIterationsAndAreasFilter")).Data).SelectedIterationsAndAreasFilterActivated);
                Assert.Contains(20, Shown(program));
            }
        }

        [Fact]
        public void TheSelectionsAreKeptByBothBoardControllers()
        {
            using (var program = FlowBoard())
            {
                program.Request("CustomBoards", "SelectArea", new { areaId = Seed.Area(@"Web\Frontend") }, "POST");
                Assert.DoesNotContain(20, Shown(program));
                // The team member arrives percent-encoded and is stored decoded. FastTrack below
                // accepts the plain name too.
                program.Request("CustomBoards", "SelectTeamMember", new { teamMember = "Bob%20Builder" }, "POST");
                Assert.Equal("Bob Builder", program.Context.Project.ActiveUser);
                program.Request("CustomBoards", "SelectTeamField", new { teamFieldValue = "Web" }, "POST");
                Assert.Equal("Web", program.Context.Project.TeamField);

                // A selection made through either controller changes what the other shows. The
                // area picked through FastTrack here reaches the CustomBoards board that Shown
                // reads.
                program.Request("FastTrack", "SelectArea", new { areaId = Seed.Area("Web") }, "POST");
                Assert.Contains(20, Shown(program));
                program.Request("FastTrack", "SelectTeamMember", new { teamMember = "Carol Coder" }, "POST");
                Assert.Equal("Carol Coder", program.Context.Project.ActiveUser);
            }
        }

        [Fact]
        public void ParentRowsExpandAndCollapseThroughBothBoardControllers()
        {
            using (var program = FlowBoard())
            {
                // Reads the board afresh on every call, so each check sees the state after the
                // last request.
                string Row() => Board(program).ParentItems.Single(parent => parent.BacklogItem.Id == 16).ExpandCollapseCssClass;

                // Row 16 starts expanded, so the first toggle collapses it. The bulk actions take
                // their ids as a comma-separated string.
                program.Request("CustomBoards", "ToggleExpandCollapseParent", new { backlogItemId = 16 }, "POST");
                Assert.Equal("collapsed", Row());
                program.Request("FastTrack", "ExpandAll", new { backlogItemIds = "16,20" }, "POST");
                Assert.Equal("expanded", Row());
                program.Request("CustomBoards", "CollapseAll", new { backlogItemIds = "16" }, "POST");
                Assert.Equal("collapsed", Row());
                // CollapseDoneItems turns the collapsed row 16 back to expanded. 16 is an open
                // item; the dashboard's work item list shows it among the uncompleted items.
                program.Request("FastTrack", "CollapseDoneItems", new { backlogItemIds = "16" }, "POST");
                Assert.Equal("expanded", Row());
                // The last two steps leave row 16 expanded, whatever the first two did.
                program.Request("FastTrack", "ToggleExpandCollapseParent", new { backlogItemId = 16 }, "POST");
                program.Request("FastTrack", "CollapseAll", new { backlogItemIds = "16" }, "POST");
                program.Request("CustomBoards", "ExpandAll", new { backlogItemIds = "16" }, "POST");
                program.Request("CustomBoards", "CollapseDoneItems", new { backlogItemIds = "16" }, "POST");
                Assert.Equal("expanded", Row());
            }
        }

        [Fact]
        public void TheFiltersHideDoneItemsTypesAndItemsChangedSinceYesterday()
        {
            using (var program = FlowBoard())
            {
                // 17 is moved to Finished first so that the completed filter has a done card to
                // hide. Each toggle flips, so the second call turns the filter off again before
                // the next one.
                program.Request("CustomBoards", "UpdateState", new { backlogItemId = 17, columnType = "Finished" }, "POST");
                program.Request("CustomBoards", "ToggleCompletedWorkItems");
                Assert.DoesNotContain(17, Shown(program));
                program.Request("CustomBoards", "ToggleCompletedWorkItems");

                // Filtering out the Bug type hides 20. SelectAllWorkItemTypes then brings it back
                // rather than flipping a single type.
                program.Request("CustomBoards", "ToggleWorkItemTypeFilter", new { workItemType = "Bug" }, "POST");
                Assert.DoesNotContain(20, Shown(program));
                program.Request("CustomBoards", "SelectAllWorkItemTypes", null, "POST");
                Assert.Contains(20, Shown(program));

                // Turning the child iteration filter on keeps 20 on the board; the second call
                // turns the filter off.
                program.Request("CustomBoards", "ToggleChildIterationFilter");
                Assert.Contains(20, Shown(program));
                program.Request("CustomBoards", "ToggleChildIterationFilter");

                // 17 was changed by the move at the start of this test, and it stays on the board
                // with this filter on.
                program.Request("CustomBoards", "ToggleUnchangedSinceYesterdayFilter");
                Assert.Contains(17, Shown(program));
            }
        }

        [Fact]
        public void TheBurndownsCountTheSprintsRemainingHoursAndPoints()
        {
            using (var program = FlowBoard())
            {
                var hours = Assert.IsType<CategorizedChartViewModel>(Assert.IsType<JsonResult>(program.Request("CustomBoards", "GetHourBurndownData")).Data);
                var points = Assert.IsType<CategorizedChartViewModel>(Assert.IsType<JsonResult>(program.Request("CustomBoards", "GetStoryPointBurndownData")).Data);

                // The first burndown point is the sprint's total remaining work: 14 + 10 + 6 + 3 =
                // 33 hours, and 8 + 2 = 10 points.
                Assert.Equal(14d + 10 + 6 + 3, hours.Series.Single(serie => serie.Id == "burndown").Points[0].Value);
                Assert.Equal(8d + 2, points.Series.Single(serie => serie.Id == "burndown").Points[0].Value);
            }
        }

        [Fact]
        public void AFieldEditedOnACustomBoardCardIsSaved()
        {
            using (var program = FlowBoard())
            {
                // Effort is posted as text and stored as the number 3.0. The answer carries the
                // display text, read by reflection because Data is an anonymous object.
                var result = Assert.IsType<JsonResult>(program.Request("FastTrackInPlaceEditor", "SaveEditableValue",
                    new { id = 20, referenceName = "Microsoft.VSTS.Scheduling.Effort", value = "3" }, "POST"));

                Assert.Equal("Effort 3 pts", result.Data.GetType().GetProperty("value").GetValue(result.Data));
                Assert.Equal(3d, Item(program, 20).Fields["Microsoft.VSTS.Scheduling.Effort"].Value);
            }
        }

        [Fact]
        public void TheOlderBoardNamesWhatItsConfigurationLacks()
        {
            // A plain container has no fast track field and no columns, so the older board's Index
            // shows the incomplete configuration page instead.
            using (var program = new DomainContainer())
            {
                var page = Assert.IsType<ViewResult>(program.Request("FastTrack", "Index", null, out _, behindTheGate: true));

                Assert.Equal("IncompleteConfiguration", page.ViewName);
                var messages = Assert.IsType<IncompleteConfigurationViewModel>(page.Model).ErrorMessages;
                Assert.Equal(Resources.NoFastTrackStateFieldDefined, messages[0]);
                // Only the part of NoFastTrackColumnDefined before its first '<' is compared, so
                // the message may carry more after that point.
                Assert.StartsWith(Resources.NoFastTrackColumnDefined.Split('<')[0], messages.Last());
            }
        }

        [Fact]
        public void TheOlderBoardReadsTheTeamsColumnsOnlyUnderTheCustomBoardsLicence()
        {
            // Both licence states run in one test, each on a fresh board container.
            foreach (bool licensed in new[] { false, true })
            {
                using (var program = FlowBoard())
                {
                    // Opens the team with the older board and saves the same columns to the team's
                    // configuration, which that board reads.
                    program.Open("Phoenix", "Phoenix Team", BoardType.FastTrack);
                    program.Resolve<IFastTrackConfigurationRepository>().Save(new FastTrackConfiguration { Columns = FlowColumns() });
                    if (licensed)
                    {
                        // A commercial FastTrack licence created today that runs for 200 days, so
                        // it is valid throughout the test.
                        program.Resolve<ILicenseRegistry>().WriteFeatureLicense(new FeatureLicense
                        {
                            Id = FeatureConstants.FastTrack, LicenseType = LicenseType.Commercial, CreationDate = DateTime.Today, ExpiryDate = DateTime.Now.AddDays(200)
                        });
                    }

                    var headers = Board(program, "FastTrack").ColumnHeaders.Select(header => header.ColumnType);

                    // Without the licence the older board shows no columns, and the rest of the
                    // loop body runs only when licensed.
                    Assert.Equal(licensed ? new[] { "Ready", "Doing", "Finished" } : new string[0], headers);
                    if (!licensed) continue;
                    var page = Assert.IsType<ViewResult>(program.Request("FastTrack", "Index", null, out _, behindTheGate: true));
                    Assert.Equal("Sprint 4", Assert.IsType<FastTrackViewModel>(page.Model).ToolbarViewModel.Iterations.Single(item => item.Selected).Text);
                    var card = Assert.IsType<ViewResult>(program.Request("FastTrack", "UpdateState", new { backlogItemId = 18, columnType = "Doing" }, "POST"));
                    Assert.Equal("In Progress", Assert.IsType<CardItemViewModel>(card.Model).State);
                    Assert.Equal("In Progress", Item(program, 18).State);
                }
            }
        }
    }
}
