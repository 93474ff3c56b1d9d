/*
 * Handles a global command whose parameter text is a single node id: int.Parse turns the text into
 * that id, and the context helper removes the node from the favorite areas. Empty or non-numeric
 * text throws.
 */
using Pelvorix.AldaVio.Web.Classes.Services;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class AddExcludedFavoriteAreaCommand : IGlobalCommand
    {
        private readonly IPlanningBoardContextHelper planningBoardContextHelper;

        public AddExcludedFavoriteAreaCommand(IPlanningBoardContextHelper planningBoardContextHelper)
        {
            this.planningBoardContextHelper = planningBoardContextHelper;
        }

        public void Execute(string parameters)
        {
            var nodeId = int.Parse(parameters);
            planningBoardContextHelper.RemoveFavoriteArea(nodeId);
        }
    }
}
