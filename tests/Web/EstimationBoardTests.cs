using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The estimation board, through the EstimationBoard controller on the
    /// seed's Phoenix Team. Under Release 1 the open Wish list (#24) has no effort yet.
    /// </summary>
    public class EstimationBoardTests
    {
        /// <summary>
        /// Reference name of the effort field that SaveEffort sets and clears.
        /// </summary>
        private const string Effort = "Microsoft.VSTS.Scheduling.Effort";

        /// <summary>
        /// ChangePage moves by pageStep relative to the stored page, so a step of 0 re-reads the
        /// current page of unestimated items.
        /// </summary>
        private static PageViewModel Page(DomainContainer program, int pageStep = 0)
        {
            var result = Assert.IsType<PartialViewResult>(program.Request("EstimationBoard", "ChangePage", new { pageStep }, "POST"));
            Assert.Equal("Backlog", result.ViewName);
            return Assert.IsType<PageViewModel>(result.Model);
        }

        private static int[] Ids(PageViewModel page) => page.Items.Select(card => card.Id).ToArray();

        /// <summary>
        /// Each new item sits under Release 1 in the Web area with no effort, so it joins the
        /// board's unestimated list.
        /// </summary>
        private static void AddUnestimated(DomainContainer program, int count)
        {
            var repository = program.Resolve<IBacklogItemRepository>();
            for (int i = 0; i < count; i++)
            {
                var item = program.Context.Project.CurrentProject.CreateBacklogItem("Product Backlog Item");
                item.Title = "Idea " + i;
                item.IterationId = Seed.Iteration("Release 1");
                item.AreaId = Seed.Area("Web");
                repository.Save(item);
            }
        }

        [Fact]
        public void TheBoardShowsTheUnestimatedItemsAndTheOpenItemsByEffort()
        {
            using (var program = new DomainContainer())
            {
                var page = Assert.IsType<ViewResult>(program.Request("EstimationBoard", "Index", null, out _, behindTheGate: true));

                var model = Assert.IsType<EstimationBoardViewModel>(page.Model);
                Assert.Equal(new[] { 24 }, Ids(model.BacklogItems));
                // Columns are keyed by effort value. An item without effort lands in the
                // unestimated list, never in a column keyed 0.
                Assert.Equal(new[] { 22 }, model.EstimationBoardItems[13].Select(card => card.Id));
                Assert.Contains(16, model.EstimationBoardItems[8].Select(card => card.Id));
                Assert.DoesNotContain(0d, model.EstimationBoardItems.Keys);
                Assert.Equal("Release 1", model.IterationName);
                Assert.Equal("Phoenix", model.AreaName);
                Assert.True(model.EffortFieldConfigured);
            }
        }

        [Fact]
        public void AnItemDroppedOnAnEffortColumnKeepsThatEffortAndAnEmptyValueClearsIt()
        {
            using (var program = new DomainContainer())
            {
                Assert.IsType<EmptyResult>(program.Request("EstimationBoard", "SaveEffort", new { id = 24, value = "3" }, "POST"));
                // An empty value clears the effort rather than being rejected, which moves #22
                // back to the unestimated list.
                program.Request("EstimationBoard", "SaveEffort", new { id = 22, value = "" }, "POST");

                var repository = program.Resolve<IBacklogItemRepository>();
                Assert.Equal(3d, repository.GetBacklogItem(24).Fields[Effort].Value);
                Assert.Null(repository.GetBacklogItem(22).Fields[Effort].Value);
                // #24 left the list when it got an effort, and #22 joined it.
                Assert.Equal(new[] { 22 }, Ids(Page(program)));
            }
        }

        [Fact]
        public void TheUnestimatedItemsArePagedByFiveAndAStepPastTheEndStaysOnTheLastPage()
        {
            using (var program = new DomainContainer())
            {
                // Six new items plus the seed's #24 make seven unestimated items: a page of five
                // and a page of two.
                AddUnestimated(program, 6);
                program.Request("EstimationBoard", "Index", null, out _, behindTheGate: true);

                var first = Page(program);
                Assert.Equal(5, first.Items.Count);
                Assert.True(first.IsFirstPage);
                Assert.Equal(string.Empty, first.NextButtonDisabledAttribute);

                var second = Page(program, 1);
                Assert.Equal(2, second.Items.Count);
                Assert.True(second.IsLastPage);
                Assert.Empty(first.Items.Select(card => card.Id).Intersect(Ids(second)));

                // From the last page a step of 3 is clamped to page 2. The stored page number
                // starts at 1.
                Assert.Equal(Ids(second), Ids(Page(program, 3)));
                Assert.Equal(2, program.Context.UserSettings.EstimationBoardCurrentPage);
                // A step back from the last page returns to the first.
                Assert.Equal(Ids(first), Ids(Page(program, -1)));
            }
        }

        [Fact]
        public void TheSettingsChooseTheBoardsIterationAndAreaAndAnAreaOfAnotherProjectFallsBackToTheRoot()
        {
            using (var program = new DomainContainer())
            {
                int sprint5 = Seed.Iteration(@"Release 2\Sprint 5"), mobile = Seed.Area("Mobile");
                Assert.IsType<EmptyResult>(program.Request("EstimationBoard", "SaveSettings", new { iterationId = sprint5, areaId = mobile }, "POST"));
                // Clearing #25's effort through the in-place editor makes it the only unestimated
                // item under the newly chosen iteration and area.
                program.Request("SprintBacklogInPlaceEditor", "SaveEditableValue", new { id = 25, referenceName = Effort, value = "" }, "POST");

                var editor = Assert.IsType<PartialViewResult>(program.Request("EstimationBoard", "GetSettingsEditor"));
                Assert.Equal("SettingsEditor", editor.ViewName);
                var model = Assert.IsType<SettingsEditorViewModel>(editor.Model);
                Assert.Equal(sprint5.ToString(), model.Iterations.Single(item => item.Selected).Value);
                Assert.Equal(mobile.ToString(), model.Areas.Single(item => item.Selected).Value);
                Assert.Equal(new[] { 25 }, Ids(Page(program)));

                // An area from the Atlas project is not kept. The stored area becomes the current
                // project's Id, the Phoenix root.
                program.Request("EstimationBoard", "SaveSettings", new { iterationId = sprint5, areaId = Seed.Area("Core", "Atlas") }, "POST");
                Assert.Equal(program.Context.Project.CurrentProject.Id, program.Context.UserSettings.EstimationBoardAreaId);
            }
        }
    }
}
