using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Newtonsoft.Json.Linq;
using Pelvorix.AldaVio.Core.ProductBacklog.Templates;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using TfsStandIn;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The product backlog screen: its items, ranking, quick add, moves, filters, side panel and
    /// printing, through the area's controllers over the seeded stand-in.
    /// </summary>
    public class ProductBacklogTests
    {
        /// <summary>
        /// Turns the action's data into a JObject so that fields can be read by name. It fails the
        /// test if the result is not JSON.
        /// </summary>
        private static JObject Json(ActionResult result) => JObject.FromObject(Assert.IsType<JsonResult>(result).Data);

        /// <summary>
        /// Reads the item from the repository, so checks do not depend on what the screen sent.
        /// </summary>
        private static IBacklogItem Item(DomainContainer program, int id) => program.Resolve<IBacklogItemRepository>().GetBacklogItem(id);

        /// <summary>
        /// Only the first page of items.
        /// </summary>
        private static JObject Items(DomainContainer program) => Json(program.Request("ProductBacklog", "GetBacklogItems", new { page = 1 }));

        private static List<int> Ids(JToken items) => items.Select(i => (int)i["Id"]).ToList();

        /// <summary>
        /// Single fails the test if the parent is not among the top-level items.
        /// </summary>
        private static List<int> ChildIds(JObject items, int parentId) => Ids(items["items"].Single(i => (int)i["Id"] == parentId)["ChildBacklogItems"]);

        private static ActionResult Post(DomainContainer program, string controller, string action, object values = null) => program.Request(controller, action, values, "POST");

        /// <summary>
        /// Sets the second-level work item type to Feature for the project. Until this is done, no
        /// feature links come back.
        /// </summary>
        private static void ConfigureFeatures(DomainContainer program)
        {
            program.Resolve<IProductManagementAdminService>().SaveProjectConfiguration("Phoenix", new ProductManagementConfiguration { SecondLevelWorkItemType = "Feature" });
        }

        /// <summary>
        /// Maps each feature id to the ids of its linked items. ToDictionary throws if a feature
        /// appeared twice in the answer.
        /// </summary>
        private static Dictionary<int, List<int>> FeatureLinks(DomainContainer program, string ids)
        {
            var links = Json(program.Request("ProductBacklog", "GetBacklogItemsFeatureLinks", new { backlogItemIds = ids }))["items"];
            return links.ToDictionary(l => (int)l["FeatureId"], l => l["BacklogItemIds"].Select(i => (int)i).ToList());
        }

        [Fact]
        public void TheScreenShowsTheTeamsIterationsAndAreasWithTheSelectedOnesAndAnEmptyBacklog()
        {
            using (var program = new DomainContainer())
            {
                // Sprint 4 is selected before the page is opened, so the side panel reports it as
                // the selected backlog.
                Post(program, "SidePanel", "SelectBacklog", new { backlogId = Seed.Iteration(@"Release 1\Sprint 4") });

                var page = Assert.IsType<ViewResult>(program.Request("ProductBacklog", "Index", null, out _, behindTheGate: true));

                var model = Assert.IsType<ProductBacklogViewModel>(page.Model);
                Assert.Equal("Release 1", model.SidePanelViewModel.RootBacklog.Name);
                Assert.Equal("Sprint 4", model.SidePanelViewModel.SelectedBacklog.Name);
                Assert.Contains(model.SidePanelViewModel.Areas, a => a.Name == "Web");
                // A second load of the page reports the Web area's children with the "hidden"
                // class.
                var again = (ProductBacklogViewModel)Assert.IsType<ViewResult>(program.Request("ProductBacklog", "Index", null, out _, behindTheGate: true)).Model;
                Assert.Equal("hidden", again.SidePanelViewModel.Areas.Single(a => a.Name == "Web").ChildrenCssClass);
                // The page model carries no items; they come separately from GetBacklogItems.
                Assert.Empty(model.BacklogContentViewModel.BacklogItemViewModels);
                Assert.Equal("Sprint 4", model.SprintGoalViewModel.CurrentIterationName);
            }
        }

        [Fact]
        public void ItemsComeInRankOrderWithTheirChildrenAndTheTreeViewSendsOnlyTheItems()
        {
            using (var program = new DomainContainer())
            {
                var list = Items(program);
                // Item 24's place is left out of this check.
                Assert.Equal(new[] { 14, 16, 20, 22, 23 }, Ids(list["items"]).Where(id => id != 24));
                Assert.Equal(new[] { 17, 18, 19 }, ChildIds(list, 16));
                Assert.False((bool)list["ifc"]);

                // The tree view redirects, and afterwards the item list carries no "pc" entry. The
                // default view brings it back.
                Assert.IsType<RedirectToRouteResult>(program.Request("ProductBacklog", "TreeView"));
                var tree = Items(program);
                Assert.Null(tree["pc"]);
                Assert.Contains(16, Ids(tree["items"]));

                Assert.IsType<RedirectToRouteResult>(program.Request("ProductBacklog", "DefaultView"));
                Assert.NotNull(Items(program)["pc"]);
            }
        }

        [Fact]
        public void TheTreeOrientationAndGroupingAreKeptInTheUsersSettings()
        {
            using (var program = new DomainContainer())
            {
                Post(program, "Toolbar", "SelectTreeOrientation", new { treeOrientation = TreeOrientation.Left });
                Post(program, "Toolbar", "SelectTreeGrouping", new { treeGrouping = TreeGrouping.Feature });

                // Orientation and grouping are kept in the user's settings, not in the view state.
                Assert.Equal(TreeOrientation.Left, program.Context.UserSettings.ProductBacklogTreeOrientation);
                Assert.Equal(TreeGrouping.Feature, program.Context.UserSettings.ProductBacklogTreeGrouping);
            }
        }

        [Fact]
        public void ItemsShowTheFeatureTheyAreLinkedTo()
        {
            using (var program = new DomainContainer())
            {
                // Without the second-level type configured, no links are found.
                Assert.Empty(FeatureLinks(program, "14-16"));
                ConfigureFeatures(program);

                // Item 16 appears twice in the request but only once in the answer.
                var links = FeatureLinks(program, "14-16--22-16");

                // In the seed, item 14 is linked to feature 3, and items 16 and 22 to feature 4.
                Assert.Equal(new[] { 14 }, links[3]);
                Assert.Equal(new[] { 16, 22 }, links[4]);
                // With feature links displayed, each item carries its feature's title.
                program.Request("Toolbar", "ToggleDisplayFeatureLinks", new { displayFeatureLinks = true });
                var item = Items(program)["items"].Single(i => (int)i["Id"] == 16);
                Assert.True((bool)item["DisplayFeatureLinks"]);
                Assert.Equal("Checkout", (string)item["FeatureTitle"]);
            }
        }

        [Fact]
        public void SelectedItemsAreLinkedToAFeatureThatIsNotDone()
        {
            using (var program = new DomainContainer())
            {
                ConfigureFeatures(program);
                var menu = Assert.IsType<ContentResult>(program.Request("Toolbar", "GetFeaturesNotDonePartialView")).Content;
                Assert.Contains("data-featureid=\"3\"", menu);
                // Only features of the Web area are listed: "Product catalogue" but not "Mobile
                // app".
                var byArea = Assert.IsType<ContentResult>(program.Request("Toolbar", "GetFeaturesByAreaNotDonePartialView", new { areaId = Seed.Area("Web") })).Content;
                Assert.Contains("Product catalogue", byArea);
                Assert.DoesNotContain("Mobile app", byArea);

                // Items 23 and 24 join 14, which was already linked to feature 3.
                Post(program, "BacklogItem", "LinkBacklogItemsToFeature", new { backlogItemIds = "23,24", featureId = 3 });

                Assert.Equal(new[] { 14, 23, 24 }, FeatureLinks(program, "14-23-24")[3]);
            }
        }

        [Fact]
        public void MovedItemsTakeTheirNewRankAndADropOnAnotherParentRelinksThem()
        {
            using (var program = new DomainContainer())
            {
                // An empty errorMessage means the move succeeded. Here 14 goes after 22 and 23
                // goes to the top ahead of 16, which gives 24, 23, 16, 20, 22, 14.
                Assert.Equal("", (string)Json(Post(program, "BacklogItem", "MoveAfter", new { previousId = 22, selectedIds = "14", project = "Phoenix" }))["errorMessage"]);
                Assert.Equal("", (string)Json(Post(program, "BacklogItem", "MoveToTop", new { selectedIds = "23", nextId = 16, project = "Phoenix" }))["errorMessage"]);
                Assert.Equal(new[] { 24, 23, 16, 20, 22, 14 }, Ids(Items(program)["items"]));

                // Dropping 18 under 20 with no neighbours relinks it and places it after 20's
                // existing child 21.
                var drop = Json(Post(program, "BacklogItem", "ApplyRanking", new { CurrentParentId = 20, PreviousId = 0, NextId = 0, DroppedIds = new[] { 18 }, project = "Phoenix" }));

                Assert.Equal("", (string)drop["errorMessage"]);
                Assert.Equal(20, Item(program, 18).ParentId);
                Assert.Equal(new[] { 21, 18 }, ChildIds(Items(program), 20));
                // Moving to unordered takes 22 out of the ranked items and into
                // unprioritizedItems.
                Json(Post(program, "BacklogItem", "MoveToUnordered", new { selectedIds = "22", project = "Phoenix" }));
                Assert.Equal(new[] { 22 }, Ids(Items(program)["unprioritizedItems"]));
            }
        }

        [Fact]
        public void AnItemUnderAParentOffTheBoardIsAConflictThatTheForcedMoveResolves()
        {
            using (var program = new DomainContainer())
            {
                // Item 19 starts as a child of 16, and linking it to feature 4 makes 4 its parent.
                // Dropping it under 20 then changes its parent.
                Post(program, "BacklogItem", "LinkBacklogItemsToFeature", new { backlogItemIds = "19", featureId = 4 });
                var command = new { CurrentParentId = 20, PreviousId = 21, NextId = 0, DroppedIds = new[] { 19 }, project = "Phoenix" };

                // Instead of moving the item, the answer names the original and the destination
                // parent, and the parent stays 4.
                var conflict = Json(Post(program, "BacklogItem", "ApplyRanking", command));

                Assert.Equal(4, (int)conflict["OriginalParent"]["WorkItemId"]);
                Assert.Equal(20, (int)conflict["ParentDestination"]["WorkItemId"]);
                Assert.Equal(4, Item(program, 19).ParentId);
                // The forced move applies the same command despite the conflict.
                Assert.Equal("", (string)Json(Post(program, "BacklogItem", "ForceApplyRanking", command))["errorMessage"]);
                Assert.Equal(20, Item(program, 19).ParentId);
                Assert.Equal(new[] { 21, 19 }, ChildIds(Items(program), 20));
            }
        }

        [Fact]
        public void ATopLevelDropLeavesAnItemUnderItsFeature()
        {
            using (var program = new DomainContainer())
            {
                // Parent 0 is the top level. Item 22 moves to just after 14 yet keeps feature 4 as
                // its parent.
                var drop = Json(Post(program, "BacklogItem", "ApplyRanking", new { CurrentParentId = 0, PreviousId = 14, NextId = 0, DroppedIds = new[] { 22 }, project = "Phoenix" }));

                Assert.Equal("", (string)drop["errorMessage"]);
                Assert.Equal(4, Item(program, 22).ParentId);
                Assert.Equal(new[] { 14, 22, 16 }, Ids(Items(program)["items"]).Where(id => id != 24).Take(3));
            }
        }

        [Fact]
        public void AQuickAddedChildTakesItsParentsIterationAndComesAfterItsLastChild()
        {
            using (var program = new DomainContainer())
            {
                // Quick add state and child type are kept in the view state.
                Post(program, "Toolbar", "ToggleQuickAdd", new { state = true });
                Post(program, "Toolbar", "SelectQuickAddChildWorkItemType", new { workItemType = "Task" });
                Assert.True(program.Context.View.QuickAddVisibleState);
                Assert.Equal("Task", program.Context.View.QuickAddChildWorkItemType);

                // A child added under 16 takes 16's iteration, Sprint 4, and is placed after 16's
                // last child, 19.
                var added = Json(Post(program, "BacklogItem", "AddNewBacklogItem", new { backlogItemType = "Task", title = "Gift card tests", parentId = 16 }));

                var item = Item(program, (int)added["Id"]);
                Assert.Equal(16, item.ParentId);
                Assert.Equal(Seed.Iteration(@"Release 1\Sprint 4"), item.IterationId);
                Assert.Equal(new[] { 17, 18, 19, item.Id }, ChildIds(Items(program), 16));
            }
        }

        [Fact]
        public void AQuickAddedItemOfAFilteredTypeIsSavedButNotSentBack()
        {
            using (var program = new DomainContainer())
            {
                // Toggling a type's filter hides that type, as with Task below.
                Post(program, "Toolbar", "ToggleWorkItemTypeFilter", new { workItemType = "Bug" });

                // The bug is saved, but since bugs are hidden, nothing is sent back.
                Assert.IsType<EmptyResult>(Post(program, "BacklogItem", "AddNewBacklogItem", new { backlogItemType = "Bug", title = "Coupon rounding", parentId = 0 }));

                Assert.Contains(TfsServer.Instance.WorkItems.Values, w => (string)w.Current["System.Title"] == "Coupon rounding");
            }
        }

        [Fact]
        public void ATemplateAddsItsChildrenUnderTheItem()
        {
            using (var program = new DomainContainer())
            {
                var template = new BacklogItemTemplate { Name = "Standard", Items = { new BacklogItemTemplateItem { Title = "Design", WorkItemType = "Task" }, new BacklogItemTemplateItem { Title = "Review", WorkItemType = "Task" } } };
                program.Resolve<BacklogItemTemplateRepository>().Save("Phoenix", new List<BacklogItemTemplate> { template });

                // The template's children are created in template order, all under item 16.
                var result = Json(Post(program, "ProductBacklog", "AddMultipleChildItems", new { template = "Standard", parentId = 16 }));

                Assert.Equal(2, (int)result["numberOfCreatedItems"]);
                var created = result["createdItemIds"].Select(i => Item(program, (int)i)).ToList();
                Assert.Equal(new[] { "Design", "Review" }, created.Select(i => i.Title));
                Assert.All(created, i => Assert.Equal(16, i.ParentId));
                // An unknown template name answers with a message.
                Assert.Equal("Work Item(s) Must Exist in a Template.", (string)Json(Post(program, "ProductBacklog", "AddMultipleChildItems", new { template = "None", parentId = 16 }))["message"]);
            }
        }

        [Fact]
        public void ADuplicateHasTheFieldsAndParentOfItsSourceAndComesRightAfterIt()
        {
            using (var program = new DomainContainer())
            {
                // The copy keeps 17's title, remaining work and parent, and is ranked right after
                // 17.
                var copy = Json(Post(program, "BacklogItem", "DuplicateBacklogItem", new { backlogItemId = 17, project = "Phoenix" }));

                var item = Item(program, (int)copy["Id"]);
                Assert.Equal("Cart service", item.Title);
                Assert.Equal(14d, item.Fields["Microsoft.VSTS.Scheduling.RemainingWork"].Value);
                Assert.Equal(16, item.ParentId);
                Assert.Equal(new[] { 17, item.Id, 18, 19 }, ChildIds(Items(program), 16));
            }
        }

        [Fact]
        public void ADeletedItemAndItsChildrenGoToTheRecycleBinAndLeaveTheBacklog()
        {
            using (var program = new DomainContainer())
            {
                // Deleting 20 also takes its child 21 to the Removed state.
                Assert.IsType<EmptyResult>(Post(program, "BacklogItem", "DeleteBacklogItem", new { backlogItemId = 20 }));

                Assert.Equal("Removed", Item(program, 20).State);
                Assert.Equal("Removed", Item(program, 21).State);
                Assert.DoesNotContain(20, Ids(Items(program)["items"]));
            }
        }

        [Fact]
        public void StatesChangeOneByOneOrInBulkAndRefusedChangesAreListed()
        {
            using (var program = new DomainContainer())
            {
                var dialog = Assert.IsType<PartialViewResult>(program.Request("Toolbar", "GetBulkStateChangePartialView"));
                var states = Assert.IsType<List<ToolbarController.WorkItemAllowedStatesByType>>(dialog.Model);
                Assert.Contains(states.Single(s => s.Type == "Task").AllowedStates, s => s.Value == "In Progress");

                Assert.Equal("Approved", (string)Json(Post(program, "BacklogItem", "ChangeState", new { backlogItemId = 23, allowedState = "Approved" }))["State"]);
                // Several ids can share one target state in a single change list.
                Assert.IsType<EmptyResult>(Post(program, "BacklogItem", "ChangeBacklogItemState", new { changes = "22,23:Committed|18:In Progress" }));
                Assert.Equal("Committed", Item(program, 22).State);
                Assert.Equal("In Progress", Item(program, 18).State);

                // Only the refused change is listed. Item 19 still reaches Done next to the
                // refused 24.
                var refused = Json(Post(program, "BacklogItem", "ChangeBacklogItemState", new { changes = "24:Done|19:Done" }));
                Assert.Equal(new[] { 24 }, refused["failedIds"].Select(i => (int)i));
                Assert.Equal("Done", Item(program, 19).State);
            }
        }

        [Fact]
        public void ItemsMoveWithTheirChildrenToAnotherIterationOrArea()
        {
            using (var program = new DomainContainer())
            {
                int sprint5 = Seed.Iteration(@"Release 2\Sprint 5"), mobile = Seed.Area("Mobile");

                // Moving 16 takes its child 19 along. The area move reaches the children of both
                // 16 and 20, while 20 stays in Sprint 4.
                Post(program, "BacklogItem", "MoveBacklogItemToBacklog", new { backlogItemId = 16, backlogId = sprint5 });
                Post(program, "BacklogItem", "MoveBacklogItemsToArea", new { backlogItemIds = "16,20", areaId = mobile });

                Assert.Equal(sprint5, Item(program, 19).IterationId);
                Assert.Equal(mobile, Item(program, 19).AreaId);
                Assert.Equal(mobile, Item(program, 21).AreaId);
                Assert.Equal(Seed.Iteration(@"Release 1\Sprint 4"), Item(program, 20).IterationId);
            }
        }

        [Fact]
        public void AnItemMovesToAnotherTeamFieldValue()
        {
            using (var program = new DomainContainer())
            {
                var team = TfsServer.Instance.FindProject("Phoenix").Teams.Single(t => t.Name == "Web Team");
                team.TeamField = "System.Tags";
                team.TeamFieldValues.Add(new KeyValuePair<string, bool>("web", false));
                program.Open("Phoenix", "Web Team");

                program.Request("BacklogItem", "MoveBacklogItemToTeamField", new { backlogItemId = 16, teamFieldValue = "web" }, "POST", team: "Web Team");

                Assert.Equal("web", TfsServer.Instance.WorkItems[16].Current["System.Tags"]);
            }
        }

        [Fact]
        public void OneCardsDataIsSentAndAnUnknownIdGivesNothing()
        {
            using (var program = new DomainContainer())
            {
                var item = Json(program.Request("BacklogItem", "Get", new { id = 20 }))["item"];

                Assert.Equal("Prices shown without tax", (string)item["Title"]);
                Assert.Equal("red", (string)item["backlogItemClass"]);
                // An unknown id gives an empty result rather than an error.
                Assert.IsType<EmptyResult>(program.Request("BacklogItem", "Get", new { id = 999 }));
            }
        }

        [Fact]
        public void ACollapsedParentStaysCollapsedUntilExpanded()
        {
            using (var program = new DomainContainer())
            {
                // Reads item 16's class from a fresh load each time it is called.
                string Css() => (string)Items(program)["items"].Single(i => (int)i["Id"] == 16)["ExpandCollapseCssClass"];

                Post(program, "BacklogItem", "ToggleExpandCollapseParent", new { backlogItemId = 16 });
                Assert.Equal("collapsed", Css());
                Post(program, "BacklogItem", "ExpandAll", new { backlogItemIds = "16,20" });
                Assert.Equal("expanded", Css());
                Post(program, "BacklogItem", "CollapseAll", new { backlogItemIds = "16,20" });
                Assert.Equal("collapsed", Css());
            }
        }

        [Fact]
        public void ThePrintedBacklogIsAPdfWithTheItemsTitles()
        {
            using (var program = new DomainContainer())
            {
                var file = Assert.IsType<FileContentResult>(program.Request("BacklogItem", "PrintBacklog"));

                Assert.Equal("application/pdf", file.ContentType);
                // Pages draw text with the Tj operator, so each title shows up as a literal string
                // followed by Tj.
                var text = PdfText(file.FileContents);
                Assert.Contains("(Shopping) Tj", text);
                Assert.Contains("(Payment) Tj", text);
            }
        }

        /// <summary>
        /// The page contents of a PDF, inflated.
        /// </summary>
        private static string PdfText(byte[] pdf)
        {
            // ISO-8859-1 maps every byte to one character and back, so binary stream data survives
            // the trip through a string and the regex.
            var raw = Encoding.GetEncoding("ISO-8859-1").GetString(pdf);
            var text = new StringBuilder();
            // Singleline lets the pattern span line breaks inside stream data. The lazy match
            // stops at the first endstream.
            foreach (Match stream in Regex.Matches(raw, "stream\r?\n(.*?)\r?\nendstream", RegexOptions.Singleline))
            {
                var bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(stream.Groups[1].Value);
                try
                {
                    // The first two bytes are the zlib header, which DeflateStream does not read.
                    using (var inflate = new DeflateStream(new MemoryStream(bytes, 2, bytes.Length - 2), CompressionMode.Decompress))
                    using (var reader = new StreamReader(inflate, Encoding.GetEncoding("ISO-8859-1")))
                        text.Append(reader.ReadToEnd());
                }
                catch (InvalidDataException)
                {
                }
            }
            return text.ToString();
        }

        [Fact]
        public void AFieldEditedInPlaceIsSavedAndSentBackAsShown()
        {
            using (var program = new DomainContainer())
            {
                // The value "13" is stored as the number 13 and sent back formatted for display.
                var result = Json(Post(program, "ProductBacklogInPlaceEditor", "SaveEditableValue", new { id = 16, referenceName = "Microsoft.VSTS.Scheduling.Effort", value = "13" }));

                Assert.Equal("Effort 13 pts", (string)result["value"]);
                Assert.Equal(13d, Item(program, 16).Fields["Microsoft.VSTS.Scheduling.Effort"].Value);
                // A field the item does not have throws out of the request.
                Assert.Throws<InvalidOperationException>(() => Post(program, "ProductBacklogInPlaceEditor", "SaveEditableValue", new { id = 16, referenceName = "System.Nothing", value = "1" }));
            }
        }

        [Fact]
        public void TheSidePanelSelectionsChangeWhichItemsAreLoaded()
        {
            using (var program = new DomainContainer())
            {
                int sprint3 = Seed.Iteration(@"Release 1\Sprint 3"), frontend = Seed.Area(@"Web\Frontend");

                // Sprint 3 holds only item 14. Release 1 together with the Web\Frontend area gives
                // 14, 16 and 22.
                Post(program, "SidePanel", "SelectBacklog", new { backlogId = sprint3 });
                Assert.Equal(new[] { 14 }, Ids(Items(program)["items"]));
                Post(program, "SidePanel", "SelectBacklog", new { backlogId = Seed.Iteration("Release 1") });
                Post(program, "SidePanel", "SelectArea", new { areaId = frontend });
                Assert.Equal(new[] { 14, 16, 22 }, Ids(Items(program)["items"]));

                Post(program, "SidePanel", "SelectSidePanelTab", new { tab = "area" });
                // Toggling an iteration's children changes neither the selected tab nor the
                // current area.
                Post(program, "SidePanel", "ToggleBacklogChildren", new { backlogId = sprint3 });
                Assert.Equal(SidePanelTab.Area, program.Context.View.SelectedTab);
                Assert.Equal(frontend, program.Context.Project.CurrentArea.Id);
            }
        }

        [Fact]
        public void IterationStatisticsShowWhenOpenedAndNotWhenClosed()
        {
            using (var program = new DomainContainer())
            {
                int sprint4 = Seed.Iteration(@"Release 1\Sprint 4");

                // The first toggle opens the statistics and returns them. The second closes them
                // and returns nothing.
                var opened = Assert.IsType<PartialViewResult>(Post(program, "SidePanel", "ToggleStatistics", new { backlogId = sprint4 }));

                Assert.Equal("Statistics", opened.ViewName);
                Assert.IsType<IterationStatisticsViewModel>(opened.Model);
                Assert.IsType<EmptyResult>(Post(program, "SidePanel", "ToggleStatistics", new { backlogId = sprint4 }));
            }
        }

        [Fact]
        public void SprintDatesAreSavedAndAnEndBeforeTheStartIsRefused()
        {
            using (var program = new DomainContainer())
            {
                int sprint4 = Seed.Iteration(@"Release 1\Sprint 4");
                var start = DateTime.Today.AddDays(-2);

                var dates = Json(Post(program, "SidePanel", "UpdateStartDate", new { backlogId = sprint4, date = start.ToString("yyyyMMdd") }));

                Assert.Equal(start.ToString("d MMM yyyy"), (string)dates["startDate"]);
                Assert.Equal(start, TfsServer.Instance.FindProject("Phoenix").FindNode(@"Release 1\Sprint 4", false).StartDate);
                // An end date one day before the start is refused with an ArgumentException.
                var refused = Assert.Throws<ArgumentException>(() => Post(program, "SidePanel", "UpdateEndDate", new { backlogId = sprint4, date = start.AddDays(-1).ToString("yyyyMMdd") }));
                Assert.StartsWith("UT297003", refused.Message);
            }
        }

        [Fact]
        public void TheBurndownsAreOfTheSelectedSprint()
        {
            using (var program = new DomainContainer())
            {
                Post(program, "SidePanel", "SelectBacklog", new { backlogId = Seed.Iteration(@"Release 1\Sprint 4") });

                var hours = Json(program.Request("ProductBacklog", "GetHourBurndownData"));
                var points = Json(program.Request("ProductBacklog", "GetStoryPointBurndownData"));

                // The first point of each Sprint 4 burndown: 33 hours and 10 story points.
                Assert.Equal(33d, (double)hours["Series"].Single(s => (string)s["Id"] == "burndown")["Points"][0]["Value"]);
                Assert.Equal(10d, (double)points["Series"].Single(s => (string)s["Id"] == "burndown")["Points"][0]["Value"]);
            }
        }

        [Fact]
        public void FiltersHideTypesAndDoneItemsUntilTurnedOff()
        {
            using (var program = new DomainContainer())
            {
                Post(program, "Toolbar", "ToggleWorkItemTypeFilter", new { workItemType = "Task" });
                Assert.Empty(ChildIds(Items(program), 16));
                Post(program, "Toolbar", "SelectAllWorkItemTypes");
                Assert.NotEmpty(ChildIds(Items(program), 16));

                // Item 10 appears only once completed items are shown.
                Assert.DoesNotContain(10, Ids(Items(program)["items"]));
                program.Request("Toolbar", "ToggleCompletedWorkItems");
                Assert.Contains(10, Ids(Items(program)["items"]));

                // Toggling the area switches the selected node type to Area.
                program.Request("Toolbar", "ToggleArea");
                Assert.Equal(Node.TreeType.Area, program.Context.View.SelectedNodeType);
            }
        }

        [Fact]
        public void TheSplitterSizeAndTheWelcomeDialogAreKept()
        {
            using (var program = new DomainContainer())
            {
                // The splitter size is kept in the view state, the welcome dialog flag in the
                // user's settings.
                Post(program, "ProductBacklog", "UpdateSplitterSize", new { size = 320 });
                Post(program, "ProductBacklog", "HideWelcomeDialog");

                Assert.Equal(320, program.Context.View.ProductBacklogSplitterSize);
                Assert.False(program.Context.UserSettings.ProductBacklogShowWelcomeDialog);
                // Showing the welcome dialog again redirects and sets the flag back to true.
                Assert.IsType<RedirectToRouteResult>(program.Request("ProductBacklog", "ShowWelcomeDialog"));
                Assert.True(program.Context.UserSettings.ProductBacklogShowWelcomeDialog);
            }
        }

        [Fact]
        public void RankingReportsNothingToRankAsSuccessAndOtherFailuresByMessage()
        {
            using (var program = new DomainContainer())
            {
                // An unknown selected id leaves nothing to rank, which counts as success. An
                // unknown previous id is reported with a message.
                Assert.Equal("", (string)Json(Post(program, "BacklogItem", "MoveToTop", new { selectedIds = "999", nextId = 14, project = "Phoenix" }))["errorMessage"]);
                Assert.NotEqual("", (string)Json(Post(program, "BacklogItem", "MoveAfter", new { previousId = 999, selectedIds = "14", project = "Phoenix" }))["errorMessage"]);
            }
        }
    }
}
