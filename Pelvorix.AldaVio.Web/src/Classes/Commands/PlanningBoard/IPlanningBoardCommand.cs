/*
 * Planning board command contract: it takes the board and raw parameter text, and returns text.
 */
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public interface IPlanningBoardCommand
    {
        string Execute(IPlanningBoard planningBoard, string parameters);
    }
}
