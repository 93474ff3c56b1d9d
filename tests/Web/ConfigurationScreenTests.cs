using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.Mapping;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration;
using Pelvorix.Licensing.AldaVio4;
using TfsStandIn;
using Xunit;
using FeatureConstants = Pelvorix.AldaVio.Domain.Services.Licensing.FeatureConstants;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The project's configuration screen: files, custom boards, budgets and settings.
    /// </summary>
    public class ConfigurationScreenTests
    {
        /// <summary>
        /// A null view skips the view-name check, since only some actions name their view.
        /// </summary>
        private static T Model<T>(ActionResult result, string view = null)
        {
            var page = Assert.IsType<ViewResult>(result);
            if (view != null) Assert.Equal(view, page.ViewName);
            return Assert.IsType<T>(page.Model);
        }

        [Fact]
        public void TheConfigurationPageListsTheFilesAndOpensTheAskedTab()
        {
            using (var program = new DomainContainer())
            {
                // The seed holds a single configuration file, Scrum, already valid and applied.
                var model = Model<ConfigurationViewModel>(program.Request("Configuration", "Index"));
                var file = Assert.Single(model.ConfigurationFiles);
                Assert.Equal("Scrum", file.Name);
                Assert.True(file.Valid && file.Applied);
                // Without a custom boards licence there is no boards tab.
                Assert.False(model.EnabledFastTrack);
                Assert.Equal(0, model.SelectedTab);

                // Both actions render the Index view, differing only in the selected tab.
                Assert.Equal(2, Model<ConfigurationViewModel>(program.Request("Configuration", "IndexWithTab", new { selectedTab = 2 }), "Index").SelectedTab);
                // Without the boards tab, iteration details is tab 1.
                Assert.Equal(1, Model<ConfigurationViewModel>(program.Request("Configuration", "IndexWithIterationDetailsSelected"), "Index").SelectedTab);
            }
        }

        /// <summary>
        /// The custom boards tab comes before the iteration details tab when its licence is valid.
        /// </summary>
        [Fact]
        public void WithACustomBoardsLicenceTheBoardsTabIsOfferedAndTheIterationDetailsTabMoves()
        {
            using (var program = new DomainContainer())
            {
                program.Resolve<ILicenseRegistry>().WriteFeatureLicense(new FeatureLicense
                {
                    Id = FeatureConstants.CustomizeBoards, LicenseType = LicenseType.Trial, CreationDate = DateTime.Today, ExpiryDate = DateTime.Now.AddDays(20)
                });

                var model = Model<ConfigurationViewModel>(program.Request("Configuration", "IndexWithIterationDetailsSelected"), "Index");

                Assert.True(model.EnabledFastTrack);
                // The boards tab takes index 1, pushing iteration details to 2.
                Assert.Equal(2, model.SelectedTab);
            }
        }

        [Fact]
        public void ApplyingAFileMapsItToTheProjectAndRefreshingReadsTheFilesAgain()
        {
            using (var program = new DomainContainer())
            {
                var service = program.Resolve<IConfigurationService>();
                // Kept to compare instances: the list is cached until a refresh.
                var before = service.AvailableConfigurations;

                var applied = Assert.IsType<RedirectToRouteResult>(program.Request("Configuration", "Apply", new { configurationFile = "Scrum" }, "POST"));
                Assert.Equal("Index", applied.RouteValues["action"]);
                Assert.Equal("Scrum", program.Resolve<IProjectConfigurationMappingRepository>().GetTemplate());
                // Applying a file does not reread the files; the same list instance stays.
                Assert.Same(before, service.AvailableConfigurations);

                Assert.IsType<RedirectToRouteResult>(program.Request("Configuration", "RefreshConfiguration", method: "POST"));
                // A refresh builds a new list.
                Assert.NotSame(before, service.AvailableConfigurations);
                Assert.Equal("Scrum", service.GetTemplateConfigurationAppliedToProject().Name);
            }
        }

        [Fact]
        public void ACustomBoardIsCreatedGivenColumnsSavedLoadedAndDeleted()
        {
            using (var program = new DomainContainer())
            {
                Assert.Empty(Model<FastTrackViewModel>(program.Request("Configuration", "GetFastTrackConfiguration"), "FastTrack").BoardNames);
                var created = Model<FastTrackViewModel>(program.Request("Configuration", "CreateFastTrackBoard"), "FastTrack").SelectedBoard;
                Assert.Equal("New Board", created.Name);

                // The new column follows the highest index: 1 gives column 2.
                var column = Model<FastTrackColumnConfigurationViewModel>(program.Request("Configuration", "AddNewFastTrackColumn", new { currentMaxIndex = 1 }), "FastTrackColumn");
                Assert.Equal(2, column.ColumnNumber);

                // The title is sent HTML-encoded and loads back decoded, so "&amp;" returns as
                // "&".
                var input = "{\"Id\":\"" + created.Id + "\",\"Name\":\"Release flow\",\"Columns\":[{\"Title\":\"Doing &amp; testing\",\"MinimumItems\":1,\"MaximumItems\":3,\"AssignmentOption\":1," +
                            "\"States\":[{\"WorkItemType\":\"Task\",\"SelectedState\":\"In Progress\"}]}]}";
                Assert.IsType<EmptyResult>(program.Request("Configuration", "SaveFastTrackConfiguration", new { fastTrackInput = input }, "POST"));

                var loaded = Model<FastTrackViewModel>(program.Request("Configuration", "LoadFastTrackBoard", new { boardId = created.Id }), "FastTrack").SelectedBoard;
                Assert.Equal("Release flow", loaded.Name);
                var saved = Assert.Single(loaded.Columns);
                Assert.Equal("Doing & testing", saved.Name);
                Assert.Equal(3, saved.MaximumItems);
                // AssignmentOption 1 comes back as the string "1".
                Assert.Equal("1", saved.SelectedAssignmentOption);
                // The state is read straight from the repository to check it was stored, not just
                // shown.
                Assert.Equal("In Progress", Assert.Single(program.Resolve<IFastTrackBoardRepository>().FindById(created.Id).Columns).States.Single().SelectedState);

                var left = Model<FastTrackViewModel>(program.Request("Configuration", "DeleteFastTrackBoard", new { boardId = created.Id }, "POST"), "FastTrack");
                Assert.Empty(left.BoardNames);
                // Deleting the only board leaves no board selected.
                Assert.Null(left.SelectedBoard);
            }
        }

        /// <summary>
        /// A column offers a state for each visible type that has the configured fast track field.
        /// </summary>
        [Fact]
        public void AColumnOffersTheStatesOfTheTypesThatHaveTheFastTrackField()
        {
            using (var program = new DomainContainer())
            {
                // No type carries the fast track field yet, so no states are offered.
                Assert.Empty(Model<FastTrackColumnConfigurationViewModel>(program.Request("Configuration", "AddNewFastTrackColumn", new { currentMaxIndex = 0 })).WorkflowStates);

                // Adds the field the columns look for, AldaVio.FastTrackState, to Task only.
                TfsServer.Instance.FindProject("Phoenix").FindType("Task").Fields.Add(new FieldData { Name = "Fast Track State", ReferenceName = "AldaVio.FastTrackState", Type = "String" });
                var states = Model<FastTrackColumnConfigurationViewModel>(program.Request("Configuration", "AddNewFastTrackColumn", new { currentMaxIndex = 0 })).WorkflowStates;

                Assert.Equal(new[] { "Task" }, states.Keys);
                // A leading empty entry, then Task's states in workflow order.
                Assert.Equal(new[] { "", "To Do", "In Progress", "Done", "Removed" }, states["Task"].Select(s => s.Value));
            }
        }

        [Fact]
        public void LoadingABoardThatIsNotThereFails()
        {
            using (var program = new DomainContainer())
            {
                // An unknown board id throws rather than returning an empty board.
                Assert.Throws<InvalidOperationException>(() => program.Request("Configuration", "LoadFastTrackBoard", new { boardId = "none" }));
            }
        }

        [Fact]
        public void TheBudgetsListTheTeamsIterationsUnderItsBacklogWithTheirBudgetsAndBoard()
        {
            using (var program = new DomainContainer())
            {
                var boards = program.Resolve<IFastTrackBoardRepository>();
                boards.Save(new FastTrackBoard { Id = "b1", Name = "Release flow", Columns = new List<FastTrackColumn>() });
                // Budgets and board are stored for Sprint 2, found by its path.
                program.Resolve<IIterationDetailsRepository>().SaveIterationDetails(new IterationDetails { IterationId = Seed.Iteration(@"Release 1\Sprint 2"), PlannedBudget = 1200, ActualBudget = 900, BoardId = "b1" });

                var iterations = Model<IterationDetailsConfigurationViewModel>(program.Request("Configuration", "GetIterationDetailsConfiguration"), "IterationDetailsConfiguration").IterationDetailsViewModels;

                // The backlog's root iteration comes first, then its sprints in order.
                Assert.Equal(new[] { "Release 1", "Sprint 1", "Sprint 2", "Sprint 3", "Sprint 4", "Sprint 5", "Sprint 6" }, iterations.Select(i => i.Name));
                // The first row, Release 1, hides its actual budget.
                Assert.False(iterations[0].ShowActualBudget);
                var sprint = iterations[2];
                // Amounts are currency with no decimals in the current culture, so the expected
                // values use the same format.
                Assert.Equal(1200.ToString("C0"), sprint.PlannedBuget);
                Assert.Equal(900.ToString("C0"), sprint.ActualBudget);
                Assert.Equal("Release flow", sprint.Board);

                var budgets = Model<List<IterationDetailsViewModel>>(program.Request("Configuration", "GetIterationsBudgets"), "IterationDetails");
                // Both actions give the same planned budgets in the same order.
                Assert.Equal(iterations.Select(i => i.PlannedBuget), budgets.Select(i => i.PlannedBuget));
            }
        }

        [Fact]
        public void KeepingTheSelectionAcrossBoardsIsSavedForTheUserAndSharesTheIteration()
        {
            using (var program = new DomainContainer())
            {
                Assert.False(Model<SettingsConfigurationViewModel>(program.Request("Configuration", "SettingsConfiguration")).RetainSelectionAcrossBoards);

                Assert.IsType<EmptyResult>(program.Request("Configuration", "SaveRetainSelectionAcrossBoardsSetting", new { retainSelectionAcrossBoards = true }, "POST"));

                Assert.True(Model<SettingsConfigurationViewModel>(program.Request("Configuration", "SettingsConfiguration")).RetainSelectionAcrossBoards);
                var context = program.Context;
                // Switching boards must keep the iteration once the setting is on.
                context.Project.IterationId = Seed.Iteration(@"Release 1\Sprint 3");
                context.View.BoardType = BoardType.TaskBoard;
                Assert.Equal(Seed.Iteration(@"Release 1\Sprint 3"), context.Project.IterationId);
            }
        }

        [Fact]
        public void TheSunsetGraphThresholdsAreSavedForTheProject()
        {
            using (var program = new DomainContainer())
            {
                var defaults = Model<SunsetGraphImportanceEditorViewModel>(program.Request("Configuration", "GetSunsetGraphImportanceEditor"), "SunsetGraphImportanceEditor");
                // The defaults before anything is saved.
                Assert.Equal((3, 7), (defaults.DashboardSunsetGraphOptionalUpperBound, defaults.DashboardSunsetGraphImportantUpperBound));

                // Saved for the current project only.
                Assert.IsType<EmptyResult>(program.Request("Configuration", "SaveSunsetGraphImportanceConfiguration", new { optionalUpperBound = 30, importantUpperBound = 70 }, "POST"));

                var saved = Model<SunsetGraphImportanceEditorViewModel>(program.Request("Configuration", "GetSunsetGraphImportanceEditor"));
                Assert.Equal((30, 70), (saved.DashboardSunsetGraphOptionalUpperBound, saved.DashboardSunsetGraphImportantUpperBound));
                var atlas = program.Context.ProjectSettings.For(TfsServer.Instance.FindProject("Atlas").Guid);
                // Atlas keeps the default 3.
                Assert.Equal(3, atlas.DashboardSunsetGraphOptionalUpperBound);
            }
        }
    }
}
