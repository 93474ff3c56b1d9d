using System;
using System.Linq;
using System.Web.Mvc;
using Newtonsoft.Json.Linq;
using Pelvorix.AldaVio.Core.ProductManagement;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The product management screen, its api and its administration, through the area's
    /// controllers, on the seed: Epic 1 holds Features 3 and 4 (Phoenix Team), Epic 2 holds
    /// Feature 5 (Mobile Team).
    /// </summary>
    public class ProductManagementScreenTests
    {
        /// <summary>
        /// Fails the test unless the action answered JSON, then turns the anonymous Data into a
        /// JToken so fields can be read by name.
        /// </summary>
        private static JToken Json(ActionResult result) => JToken.FromObject(Assert.IsType<JsonResult>(result).Data);

        /// <summary>
        /// Keeps the order of the items, so comparisons against an array also check ranking and
        /// sorting.
        /// </summary>
        private static int[] Ids(JToken items) => items.Select(i => (int)i["Id"]).ToArray();

        private static JToken Send(DomainContainer program, string controller, string action, object values = null, string method = "GET") =>
            Json(program.Request(controller, action, values, method));

        /// <summary>
        /// Most tests call this first, because the screen answers the NotConfigured view until both
        /// configurations are saved. Later assertions rely on Epic and Feature as the two levels
        /// and on the start and target date fields for the roadmap dates.
        /// </summary>
        private static void Configure(DomainContainer program)
        {
            Assert.True((bool)Send(program, "ProductManagementAdmin", "SaveProjectConfiguration", new
            {
                TopLevelWorkItemType = "Epic", SecondLevelWorkItemType = "Feature", ChildWorkItemTypes = new[] { "Product Backlog Item", "Bug" },
                ShowStatisticsOnTopLevel = true, ShowEffortStatistics = true
            }, "POST")["Success"]);
            Assert.True((bool)Send(program, "ProductManagementAdmin", "SaveGeneralConfiguration", new
            {
                FeatureStartDateField = "Microsoft.VSTS.Scheduling.StartDate", FeatureEndDateField = "Microsoft.VSTS.Scheduling.TargetDate"
            }, "POST")["Success"]);
        }

        /// <summary>
        /// A parentId of 0 creates the item without a parent. New items go into Phoenix\Web and,
        /// unless told otherwise, into Release 1.
        /// </summary>
        private static int Create(DomainContainer program, string type, int parentId, string iteration = "Phoenix\\Release 1") =>
            (int)Send(program, "WorkItem", "CreateNew", new { workItemType = type, title = "New " + type, parentId, areaPath = "Phoenix\\Web", iterationPath = iteration })["workItem"]["Id"];

        [Fact]
        public void TheScreenSaysNotConfiguredUntilTheAdministratorConfiguresIt()
        {
            using (var program = new DomainContainer())
            {
                // Before Configure runs, Index renders the NotConfigured view instead of the
                // screen.
                Assert.Equal("NotConfigured", Assert.IsType<ViewResult>(program.Request("ProductManagement", "Index", null, out _, true)).ViewName);

                Configure(program);

                // After Configure, the model carries the saved types. The board has three columns,
                // one for each of the three feature states.
                var model = Assert.IsType<ProductManagementController.ViewModel>(Assert.IsType<ViewResult>(program.Request("ProductManagement", "Index", null, out _, true)).Model);
                var page = JToken.FromObject(model);
                Assert.Equal("Epic", (string)page["WorkItemConfigurations"]["initiativeWorkItemType"]);
                Assert.Equal(new[] { "New", "In Progress", "Done" }, page["WorkItemConfigurations"]["featureStates"].ToObject<string[]>());
                Assert.Equal(3, page["FeatureBoardModel"]["boardConfiguration"]["Columns"].Count());
            }
        }

        [Fact]
        public void TheTemplatesAreFragmentsWithTheStatisticsFlags()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                // Each template action must answer a partial view, never a full page.
                foreach (var template in new[] { "FeatureManagementTemplate", "FeatureRoadmap", "InitiativeRoadmap", "FeaturesTemplate", "ChildrenTemplate", "ChildTemplate", "RoadmapNotConfigured", "FeatureBoard", "FeatureBoardNotConfigured" })
                    Assert.IsType<PartialViewResult>(program.Request("ProductManagement", template));

                // The flags mirror Configure: only top-level and effort statistics were switched
                // on, so overall and business value statistics stay off.
                var flags = Assert.IsType<InitiativeConfiguration>(Assert.IsType<PartialViewResult>(program.Request("ProductManagement", "InitiativeListTemplate")).Model);
                Assert.True(flags.LoadStatistics && flags.LoadEffortStatistics);
                Assert.False(flags.LoadOverallStatistics || flags.LoadBusinessValueStatistics);
            }
        }

        [Fact]
        public void InitiativesAreListedReadRankedAndChangeState()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                // The new epic is listed ahead of seed Epic 1. Epic 2 belongs to the Mobile Team
                // and does not appear for this request.
                var epic = Create(program, "Epic", 0);
                Assert.Equal(new[] { epic, 1 }, Ids(Send(program, "Initiative", "Index")["Data"]));

                // afterId names the item the moved one follows and beforeId the one it goes in
                // front of; 0 leaves that side open. Here the new epic moves behind Epic 1.
                Send(program, "Initiative", "Rank", new { initiativeId = epic, beforeId = 0, afterId = 1 });
                Assert.Equal(new[] { 1, epic }, Ids(Send(program, "Initiative", "Index")["Data"]));

                Assert.Equal("Done", (string)Send(program, "Initiative", "ChangeState", new { initiativeId = 1, value = "Done" })["Data"]["State"]);
                // Reading the epic back shows the new state was stored, not only echoed.
                Assert.Equal("Done", (string)Send(program, "Initiative", "Get", new { initiativeId = 1 })["Data"]["State"]);
            }
        }

        [Fact]
        public void FeaturesAreAssignedToAnInitiativeAndAFeatureWithAnotherParentFails()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                var feature = Create(program, "Feature", 0);
                // Without an initiativeId the list holds only features with no parent, so the
                // seeded Features 3 to 5 are absent.
                Assert.Equal(new[] { feature }, Ids(Send(program, "Feature", "Index")["features"]));

                // A successful assignment answers an empty result. A refusal answers JSON listing
                // the refused ids: Feature 3 already sits under Epic 1, so it cannot go to Epic 2.
                Assert.IsType<EmptyResult>(program.Request("Initiative", "Assign", new { initiativeId = 1, featureIds = new[] { feature } }));
                Assert.Contains(feature, Ids(Send(program, "Feature", "Index", new { initiativeId = 1 })["features"]));

                Assert.Equal(new[] { 3 }, Send(program, "Initiative", "Assign", new { initiativeId = 2, featureIds = new[] { 3 } })["Data"].ToObject<int[]>());
            }
        }

        [Fact]
        public void InitiativeStatisticsAndTheirTotalsSumTheChildrenOfTheFeatures()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                // initiativeIds is a comma-separated string. Epic 1 sums the children of Features
                // 3 and 4: 6 children and 44 effort, of which Feature 4 alone holds 26, leaving 18
                // for Feature 3.
                var stats = Send(program, "Initiative", "Stats", new { initiativeIds = "1" })["Data"].Single();
                Assert.Equal(6, (int)stats["NumberOfChildren"]);
                Assert.Equal(44d, (double)stats["TotalEffort"]);

                // With no ids given, the total matches Epic 1's 44, since Epic 1 is the only
                // seeded initiative this request sees.
                Assert.Equal(44d, (double)Send(program, "Initiative", "GetInitiativeStatistics")["Data"]["TotalEffort"]);
            }
        }

        [Fact]
        public void FeaturesOfAnInitiativeAreRankedChangeStateAndDates()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                // Feature 4 is placed in front of Feature 3 with nothing before it.
                Send(program, "Feature", "Rank", new { initiativeId = 1, featureId = 4, beforeId = 3, afterId = 0 });
                Assert.Equal(new[] { 4, 3 }, Ids(Send(program, "Feature", "Index", new { initiativeId = 1 })["features"]));

                Assert.Equal("In Progress", (string)Send(program, "Feature", "ChangeState", new { featureId = 4, value = "In Progress" })["feature"]["State"]);
                Send(program, "Feature", "ChangeDates", new { featureId = 4, startDate = new DateTime(2030, 1, 2), endDate = new DateTime(2030, 2, 3) });

                // First() is Feature 4 only because of the ranking above.
                var feature = Send(program, "Feature", "Index", new { initiativeId = 1 })["features"].First();
                Assert.Equal(new DateTime(2030, 2, 3), (DateTime)feature["EndDate"]);
                Assert.Equal("Checkout", (string)Send(program, "Feature", "GetWorkItem", new { workItemId = 4 })["feature"]["Title"]);
            }
        }

        [Fact]
        public void AFeaturesChildrenAreSortedAndItsStatisticsCounted()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                // Item 22 carries 13 of Feature 4's 26 effort, so it leads when sorted down.
                // Sorting up gives exactly the reverse order.
                Assert.Equal(new[] { 22, 16, 23 }, Ids(Send(program, "Feature", "Children", new { featureId = 4, sortBy = "effort", order = "down" })["children"]));
                Assert.Equal(new[] { 23, 16, 22 }, Ids(Send(program, "Feature", "Children", new { featureId = 4, sortBy = "effort", order = "up" })["children"]));
                // The last sort field used is kept in the user's settings.
                Assert.Equal("effort", program.Resolve<Settings>().GetSortOptions(null).SortField);

                Assert.Equal(26d, (double)Send(program, "Feature", "Statistics", new { featureId = 4 })["stats"]["TotalEffort"]);
            }
        }

        [Fact]
        public void AChildIsCreatedAndItsStateIterationAreaAndNumbersChange()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                var child = Create(program, "Product Backlog Item", 4);
                Assert.Contains(child, Ids(Send(program, "Feature", "Children", new { featureId = 4, sortBy = "priority", order = "up" })["children"]));

                Send(program, "WorkItem", "ChangeState", new { workItemId = child, value = "Approved" });
                // Iteration and area are chosen by seed id. The iteration answer gives the full
                // path, while the area answer gives only the name, even though the stored area is
                // Phoenix\Mobile.
                Assert.Equal("Phoenix\\Release 1\\Sprint 4", (string)Send(program, "WorkItem", "ChangeIteration", new { workItemId = child, iterationId = Seed.Iteration("Release 1\\Sprint 4") })["path"]);
                Assert.Equal("Mobile", (string)Send(program, "WorkItem", "ChangeArea", new { workItemId = child, areaId = Seed.Area("Mobile") })["name"]);
                // The results of these three calls are not read. The values arrive as strings and
                // are checked as int and double through the dao below.
                program.Request("WorkItem", "ChangeBusinessValue", new { workItemId = child, value = "70" });
                program.Request("WorkItem", "ChangeEffort", new { workItemId = child, value = "2.5" });
                // Remaining work is set on seeded task 17, not on the new child.
                program.Request("WorkItem", "ChangeRemainingWork", new { workItemId = 17, value = "9" });

                var dao = program.Resolve<IWorkItemDao>();
                var item = dao.Get(child);
                Assert.Equal(new object[] { "Approved", "Phoenix\\Mobile", 70, 2.5 }, new object[] { item.State, item.Area, item.GetInt("Microsoft.VSTS.Common.BusinessValue", null), item.GetDouble("Microsoft.VSTS.Scheduling.Effort") });
                Assert.Equal(9d, dao.Get(17).GetDouble("Microsoft.VSTS.Scheduling.RemainingWork"));
            }
        }

        [Fact]
        public void AValueTheChildRefusesAnswers400AndTheHiddenStateIsNotOffered()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                // "lots" does not parse as a number, so the action answers an empty result with
                // status 400.
                Assert.IsType<EmptyResult>(program.Request("WorkItem", "ChangeEffort", new { workItemId = 22, value = "lots" }, out int status));
                Assert.Equal(400, status);
                // An iteration id unknown to the project is refused the same way.
                Assert.IsType<EmptyResult>(program.Request("WorkItem", "ChangeIteration", new { workItemId = 22, iterationId = 99999 }, out status));
                Assert.Equal(400, status);
                // The refused edit leaves item 22's effort at its seeded 13.
                Assert.Equal(13d, program.Resolve<IWorkItemDao>().Get(22).GetDouble("Microsoft.VSTS.Scheduling.Effort"));

                // Only these three states are offered for item 22; any other state the workflow
                // holds is left out.
                Assert.Equal(new[] { "New", "Approved", "Committed" }, Send(program, "WorkItem", "GetAllowedStates", new { workItemId = 22 })["states"].ToObject<string[]>());
            }
        }

        [Fact]
        public void TheRoadmapListsTheInitiativesWithTheirFeaturesAndTheUnclassifiedOnes()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                var roadmap = Send(program, "InitiativeRoadmap", "LoadInitiatives")["initiatives"];

                // Besides Epic 1, an entry with id -1 gathers the features that have no
                // initiative.
                Assert.Equal(new[] { 1, -1 }, Ids(roadmap));
                Assert.Equal(new[] { 3, 4 }, Ids(roadmap[0]["Features"]));
                // An initiative's start date is the earliest start date among its features.
                Assert.Equal(roadmap[0]["Features"].Min(f => (DateTime)f["StartDate"]), (DateTime)roadmap[0]["StartDate"]);
            }
        }

        [Fact]
        public void EachTeamSeesTheInitiativesAndFeaturesOfItsOwnIterations()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                // This overload names the project and team. The Mobile Team sees only Epic 2 with
                // Feature 5, plus the -1 entry.
                var roadmap = Json(program.Request("InitiativeRoadmap", "LoadInitiatives", null, "GET", "Phoenix", "Mobile Team"))["initiatives"];

                Assert.Equal(new[] { 2, -1 }, Ids(roadmap));
                Assert.Equal(new[] { 5 }, Ids(roadmap[0]["Features"]));
            }
        }

        [Fact]
        public void AFeatureCardMovesToAColumnAndARefusedMoveReportsWhereItIs()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                var cards = Send(program, "FeatureBoardFeatures", "GetFeatures")["features"];
                // The order of the cards is not part of what is checked, so the ids are sorted
                // first.
                Assert.Equal(new[] { 3, 4 }, Ids(cards).OrderBy(i => i));
                // Column ids come from the board configuration rather than from fixed values.
                // Column returns them as strings so they compare with the JSON.
                var columns = program.Resolve<Pelvorix.AldaVio.Core.ConfigurableBoards.IConfigurableBoardFactory>()
                    .Get(Pelvorix.AldaVio.Core.FeatureBoard.ProductManagementBoardIds.FeatureBoardId, program.Resolve<Pelvorix.AldaVio.Core.Configuration.IProjectConfigurationService>().GetProjectConfiguration("Phoenix"))
                    .GetBoardConfiguration().Columns;
                string Column(string title) => columns.First(c => c.Title == title).Id.ToString();
                var board = Pelvorix.AldaVio.Core.FeatureBoard.ProductManagementBoardIds.FeatureBoardId.ToString();

                var moved = Send(program, "BoardCards", "ChangeColumn", new { boardId = board, columnId = Column("Done"), state = "Done", workItemId = 4 });
                Assert.Equal("Done", (string)moved["card"]["State"]);

                // A state the workflow refuses answers 500. The body names the column the card
                // really stays in, In Progress for Feature 3.
                var refused = Json(program.Request("BoardCards", "ChangeColumn", new { boardId = board, columnId = Column("New"), state = "Bogus", workItemId = 3 }, out int status));
                Assert.Equal(500, status);
                Assert.Equal(Column("In Progress"), (string)refused["columnId"]);
            }
        }

        [Fact]
        public void TheUsersFiltersAndSettingsAreKept()
        {
            using (var program = new DomainContainer())
            {
                // These answers are not inspected; the values are read back through the Settings
                // service. hideDone is sent as the string "true" and read back as a bool.
                program.Request("ProductManagementSettings", "LastCreatedChildType", new { workItemType = "Bug" });
                program.Request("ProductManagementSettings", "FeatureFilters", new { iteration = "Phoenix\\Release 1", area = "Phoenix", visibleStates = new[] { "New", "Done" }, hideItemsWithoutDates = true });
                program.Request("ProductManagementSettings", "ChildFilters", new { iteration = "Phoenix", area = "Phoenix\\Web", hideDone = "true" });
                program.Request("ProductManagementSettings", "InitiativeFilters", new { iteration = "Phoenix", area = "Phoenix\\Mobile", hideItemsWithoutDates = false });
                program.Request("ProductManagementSettings", "BoardSettings", new { GroupingOption = "initiative", CollapsedColumns = new[] { "Done" } });

                var settings = program.Resolve<Settings>();
                Assert.Equal("Bug", settings.GetLastCreatedChildType());
                Assert.Equal(new[] { "New", "Done" }, settings.GetFeatureFilters().visibleStates);
                Assert.True(settings.GetChildFilters().hideDone);
                Assert.Equal("Phoenix\\Mobile", settings.GetInitiativeFilters().area);
                Assert.Equal(new[] { "Done" }, settings.GetFeatureBoardSettings().CollapsedColumns);
            }
        }

        [Fact]
        public void TheIterationAndAreaListsAreTheTeams()
        {
            using (var program = new DomainContainer())
            {
                var iterations = Send(program, "Project", "Iterations")["iterations"].Select(i => (string)i["path"]);
                // The list starts at Release 1, not at the project root.
                Assert.Equal("Phoenix\\Release 1", iterations.First());
                Assert.Contains("Phoenix\\Release 2\\Sprint 5", iterations);

                var areas = Json(program.Request("Project", "Areas", null, "GET", "Phoenix", "Web Team"))["areas"].Select(a => (string)a["path"]);
                // The Web Team's areas are the root, its own area and the area below it.
                Assert.Equal(new[] { "Phoenix", "Phoenix\\Web", "Phoenix\\Web\\Frontend" }, areas);
            }
        }

        [Fact]
        public void AFieldIsEditedInPlace()
        {
            using (var program = new DomainContainer())
            {
                // The answer is the rendered display text; the trailing space is part of the
                // expected value.
                Assert.Equal("Business Value 65 ", (string)Send(program, "ProductManagementInPlaceEditor", "SaveEditableValue", new { id = 16, referenceName = "Microsoft.VSTS.Common.BusinessValue", value = "65" }, "POST")["value"]);
                // The value sent as the string "65" is stored as the integer 65.
                Assert.Equal(65, program.Resolve<IWorkItemDao>().Get(16).GetInt("Microsoft.VSTS.Common.BusinessValue", null));
            }
        }

        [Fact]
        public void ChildTemplatesAreSavedAndATemplateWithAnUnknownTypeIsRefused()
        {
            using (var program = new DomainContainer())
            {
                const string kit = "[{\"Name\":\"Story kit\",\"Items\":[{\"WorkItemType\":\"Task\",\"Title\":\"Design\"}]}]";
                Assert.True((bool)Send(program, "ProductBacklogTemplateAdmin", "SaveTemplates", new { templates = kit }, "POST")["Success"]);
                // Story is not a known work item type here, so the whole save is refused.
                Assert.False((bool)Send(program, "ProductBacklogTemplateAdmin", "SaveTemplates", new { templates = kit.Replace("Task", "Story") }, "POST")["Success"]);

                var templates = Send(program, "ProductBacklogTemplateAdmin", "GetTemplates")["Data"];
                // The refused save leaves the earlier Task kit as the only template.
                Assert.Equal("Task", (string)templates.Single()["Items"].Single()["WorkItemType"]);
            }
        }

        [Fact]
        public void TheFeatureBoardColumnsAndTheColumnMappingFieldAreConfigured()
        {
            using (var program = new DomainContainer())
            {
                Configure(program);
                var edit = Send(program, "FeatureBoardConfigurationAdmin", "GetConfiguration");
                var configuration = edit["Configuration"];
                // This only changes the local copy; nothing is sent until SaveConfiguration.
                configuration["Columns"][0]["Title"] = "Ideas";

                Assert.True((bool)Send(program, "FeatureBoardConfigurationAdmin", "CreateBoardColumnMappingField")["Data"]);
                Assert.Equal("AdminGetConfigurationAjaxResult", (string)Send(program, "FeatureBoardConfigurationAdmin", "GetConfiguration")["Type"]);

                // The edited configuration goes back as a JSON string.
                Assert.True((bool)Send(program, "FeatureBoardConfigurationAdmin", "SaveConfiguration", new { configuration = configuration.ToString() }, "POST")["Success"]);
                var cards = Send(program, "FeatureBoardFeatures", "GetFeatures")["features"];
                // Feature 3's card lands in the second column's id, the In Progress column.
                Assert.Equal((string)configuration["Columns"][1]["Id"], (string)cards.First(c => (int)c["Id"] == 3)["ColumnId"]);
            }
        }

        [Fact]
        public void TheProductManagementConfigurationIsSavedAndReadBack()
        {
            using (var program = new DomainContainer())
            {
                // Before anything is saved, the JSON holds null Data, so it is checked directly
                // instead of through Send.
                Assert.Null(Assert.IsType<JsonResult>(program.Request("ProductManagementAdmin", "GetProductManagementConfiguration")).Data);
                Assert.Contains("Epic", Send(program, "ProductManagementAdmin", "Index")["TopLevelWorkItemOptions"].Select(o => (string)o["Name"]));

                Configure(program);

                var saved = Send(program, "ProductManagementAdmin", "GetProductManagementConfiguration");
                Assert.Equal(new[] { "Product Backlog Item", "Bug" }, saved["ChildWorkItemTypes"].ToObject<string[]>());
                Assert.True((bool)saved["ShowEffortStatistics"]);
                Assert.Equal("Microsoft.VSTS.Scheduling.TargetDate", (string)Send(program, "ProductManagementAdmin", "GetGeneralConfiguration")["FeatureEndDateField"]);
                Assert.True((bool)Send(program, "ProductManagementAdmin", "Index")["ShowStatisticsOnTopLevel"]);
            }
        }

        [Fact]
        public void ADateFieldIsAddedToAWorkItemTypeAndAnUnknownTypeAnswers400()
        {
            using (var program = new DomainContainer())
            {
                // This queries again on every call, so it shows fields added later. Single fails
                // if the RefName is missing or listed twice.
                JToken Field(string name) => Send(program, "TfsTemplateApi", "GetDateFieldReferences", new { workItemType = "Feature" })["fields"].Single(f => (string)f["RefName"] == name);
                Assert.True((bool)Field("Microsoft.VSTS.Scheduling.StartDate")["ExistingInTemplate"]);
                Assert.False((bool)Field("AldaVio.StartDate")["ExistingInTemplate"]);

                Send(program, "TfsTemplateApi", "AddFieldToTemplate", new { WorkItemType = "Feature", Name = "Planned Start", RefName = "AldaVio.StartDate", FieldType = "DateTime" }, "POST");
                Assert.True((bool)Field("AldaVio.StartDate")["ExistingInTemplate"]);

                // An unknown work item type answers 400.
                program.Request("TfsTemplateApi", "AddFieldToTemplate", new { WorkItemType = "Nope", Name = "End", RefName = "AldaVio.EndDate", FieldType = "DateTime" }, out int status, method: "POST");
                Assert.Equal(400, status);
            }
        }
    }
}
