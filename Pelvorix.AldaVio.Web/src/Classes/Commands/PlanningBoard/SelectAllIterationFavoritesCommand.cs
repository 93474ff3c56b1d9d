/*
 * Handles a global command that ignores its parameter text and asks the planning board context
 * helper to mark every iteration as a favorite.
 */
using Pelvorix.AldaVio.Web.Classes.Services;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class SelectAllIterationFavoritesCommand : IGlobalCommand
    {
        private readonly IPlanningBoardContextHelper planningBoardContextHelper;

        public SelectAllIterationFavoritesCommand(IPlanningBoardContextHelper planningBoardContextHelper)
        {
            this.planningBoardContextHelper = planningBoardContextHelper;
        }

        public void Execute(string parameters)
        {
            planningBoardContextHelper.MarkAllIterationsAsFavorites();
        }
    }
}
