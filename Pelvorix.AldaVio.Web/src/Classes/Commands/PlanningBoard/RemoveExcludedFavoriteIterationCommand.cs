/*
 * This global command takes no page and returns nothing. Its only effect goes through the planning
 * board context helper injected at construction.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Classes.Services;
using Pelvorix.AldaVio.Web.UI.Controls;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    /// <summary>
    /// Parses the iteration id and passes it to AddFavoriteIteration. A non-numeric value throws
    /// FormatException.
    /// </summary>
    public class RemoveExcludedFavoriteIterationCommand : IGlobalCommand
    {
        private readonly IPlanningBoardContextHelper planningBoardContextHelper;
        
        public RemoveExcludedFavoriteIterationCommand(IPlanningBoardContextHelper planningBoardContextHelper)
        {
            this.planningBoardContextHelper = planningBoardContextHelper;
        }

        public void Execute(string parameters)
        {
            // int.Parse accepts a leading sign and surrounding whitespace. It throws
            // OverflowException for values outside the Int32 range and ArgumentNullException for
            // null.
            int iterationid = int.Parse(parameters);
            this.planningBoardContextHelper.AddFavoriteIteration(iterationid);
        }
    }
}
