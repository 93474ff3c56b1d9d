using System;
using System.Web.Mvc;
using Newtonsoft.Json.Linq;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Web
{
    /// <summary>
    /// The iteration details editor, the board each iteration uses and the sprint goal panel.
    /// </summary>
    public class IterationDetailsTests
    {
        /// <summary>
        /// Text values are sent URL-encoded ("%20" for a space) and are decoded on save. An empty
        /// boardId links the iteration to no board.
        /// </summary>
        private static ActionResult Save(DomainContainer program, int iterationId, string boardId = "")
        {
            return program.Request("IterationDetails", "SaveIterationDetails", new { iterationId, plannedBudget = 1000, actualBudget = 800, sprintGoal = "Ship%20the%20cart", boardId, retrospectiveNotes = "Less%20WIP" }, "POST");
        }

        [Fact]
        public void SavedDetailsAreShownInTheEditor()
        {
            using (var program = new DomainContainer())
            {
                int sprint4 = Seed.Iteration(@"Release 1\Sprint 4");

                Assert.IsType<EmptyResult>(Save(program, sprint4));

                var editor = Assert.IsType<PartialViewResult>(program.Request("IterationDetails", "GetIterationDetailsEditor", new { iterationId = sprint4, sprintGoalOnly = false }, "POST"));
                Assert.Equal("IterationDetailsEditor", editor.ViewName);
                var model = Assert.IsType<IterationDetailsViewModel>(editor.Model);
                Assert.Equal("Ship the cart", model.SprintGoal);
                Assert.Equal("Less WIP", model.RetrospectiveNotes);
                // The budget comes back as text, not as the number that was posted.
                Assert.Equal("800", model.ActualBudget);
            }
        }

        [Fact]
        public void AnIterationOfAnotherProjectHasNoEditor()
        {
            using (var program = new DomainContainer())
            {
                // An iteration of another project is refused with an ArgumentException, even when
                // only the sprint goal is asked for.
                var error = Assert.Throws<ArgumentException>(() => program.Request("IterationDetails", "GetIterationDetailsEditor", new { iterationId = Seed.Iteration(@"Release 1\Sprint 2", "Atlas"), sprintGoalOnly = true }, "POST"));

                Assert.Equal(Pelvorix.AldaVio.Domain.Properties.Resources.CannotSetSprintGoalForIterationOfOtherProject, error.Message);
            }
        }

        [Fact]
        public void EachIterationWithABoardIsListedWithIt()
        {
            using (var program = new DomainContainer())
            {
                var board = program.Resolve<IFastTrackBoardRepository>().Create();
                program.Resolve<IFastTrackBoardRepository>().Save(board);
                int sprint4 = Seed.Iteration(@"Release 1\Sprint 4");
                Save(program, sprint4, board.Id);
                // Sprint 3 is saved without a board, so only Sprint 4 may be listed.
                Save(program, Seed.Iteration(@"Release 1\Sprint 3"));

                var json = JObject.FromObject(Assert.IsType<JsonResult>(program.Request("IterationDetails", "GetBoardIdByIteration")).Data);

                var entry = Assert.Single(json["boardIdByIteration"]);
                // The iteration id is serialised as a string.
                Assert.Equal(sprint4.ToString(), (string)entry["iteration"]);
                Assert.Equal(board.Id, (string)entry["board"]);
            }
        }

        [Fact]
        public void TheSprintGoalPanelShowsTheSavedGoal()
        {
            using (var program = new DomainContainer())
            {
                int sprint4 = Seed.Iteration(@"Release 1\Sprint 4");
                Save(program, sprint4);

                // The panel takes an area as well as the iteration, and the goal saved for the
                // iteration still shows.
                var panel = Assert.IsType<PartialViewResult>(program.Request("SprintGoal", "Refresh", new { iterationId = sprint4, areaId = Seed.Area("Web") }));

                Assert.Equal("SprintGoal", panel.ViewName);
                Assert.Equal("Ship the cart", Assert.IsType<SprintGoalViewModel>(panel.Model).SprintGoal);
            }
        }
    }
}
