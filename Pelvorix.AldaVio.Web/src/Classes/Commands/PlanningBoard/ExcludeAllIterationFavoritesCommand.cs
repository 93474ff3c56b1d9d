/*
 * Takes a comma-separated list of iteration ids and removes those iterations from the favorites
 * kept by the planning board context helper.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class ExcludeAllIterationFavoritesCommand : IGlobalCommand
    {
        private readonly Services.IPlanningBoardContextHelper planningBoardContextHelper;

        public ExcludeAllIterationFavoritesCommand(Services.IPlanningBoardContextHelper planningBoardContextHelper)
        {
            this.planningBoardContextHelper = planningBoardContextHelper;
        }

        public void Execute(string parameters)
        {
            string[] iterationIdsAsStrings = parameters.Split(',');

            // Select is lazy, so each id is parsed only when the helper enumerates the sequence.
            // An empty or non-numeric entry, such as the one produced by "3,,5", throws a
            // FormatException at that point.
            IEnumerable<int> iterationIds = iterationIdsAsStrings.Select(i => int.Parse(i));

            planningBoardContextHelper.RemoveFavoriteIterations(iterationIds);
        }
    }
}
