/*
 * Removes a comma-separated list of area ids from the planning board's favorite areas through the
 * context helper.
 */
using Pelvorix.AldaVio.Web.Classes.Presenters;
using Pelvorix.AldaVio.Web.Classes.Services;
using Pelvorix.AldaVio.Web.UI.Pages;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class ExcludeAllAreaFavoritesCommand : IGlobalCommand
    {
        private readonly IPlanningBoardContextHelper planningBoardContextHelper;

        public ExcludeAllAreaFavoritesCommand(IPlanningBoardContextHelper planningBoardContextHelper)
        {
            this.planningBoardContextHelper = planningBoardContextHelper;
        }

        public void Execute(string parameters)
        {
            // Select is lazy, so the ids are parsed only when RemoveFavoriteAreas enumerates them.
            // Input such as "3,,7" or an empty string throws FormatException at that point.
            var areaIds = parameters.Split(',').Select(i => int.Parse(i));

            planningBoardContextHelper.RemoveFavoriteAreas(areaIds);
        }
    }
}
