/*
 * Handles a global command whose parameter text is a single node id: int.Parse turns the text into
 * that id, and the context helper adds the node to the favorite areas. Empty or non-numeric text
 * throws.
 */
using Pelvorix.AldaVio.Web.Classes.Services;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class RemoveExcludedFavoriteAreaCommand : IGlobalCommand
    {
        private readonly IPlanningBoardContextHelper planningBoardContextHelper;

        public RemoveExcludedFavoriteAreaCommand(IPlanningBoardContextHelper planningBoardContextHelper)
        {
            this.planningBoardContextHelper = planningBoardContextHelper;
        }

        public void Execute(string parameters)
        {
            var nodeId = int.Parse(parameters);
            planningBoardContextHelper.AddFavoriteArea(nodeId);
        }
    }
}
