/*
 * Switches the planning board to another area. A string parameter is parsed into an area id. That
 * id and the area looked up for the current project are stored in the shared user context, and the
 * stack view is reset to 1. Only then is the board told to redraw its planning view and side
 * panel, so the redraw sees the new area.
 */
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class ChangeAreaCommand : IPlanningBoardCommand
    {
        readonly IAreaRepository areaRepository;
        readonly IUserContext userContext;

        public ChangeAreaCommand(IAreaRepository areaRepository, IUserContext userContext)
        {
            this.areaRepository = areaRepository;
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            Execute(planningBoard, GetAreaId(parameters));
            return string.Empty;
        }

        public void Execute(IPlanningBoard planningBoard, int areaId)
        {
            userContext.Project.AreaId = areaId;
            userContext.Project.CurrentArea = areaRepository.FindById(userContext.Project.CurrentProject.Id, areaId);
            userContext.View.CurrentStack = 1;
            planningBoard.PlanningViewChanged();
            planningBoard.UpdateSidePanel();
        }

        /// <summary>
        /// Uses int.Parse, so an empty or non-numeric parameter throws FormatException and a value
        /// outside the Int32 range throws OverflowException.
        /// </summary>
        private static int GetAreaId(string parameters)
        {
            return int.Parse(parameters);
        }
    }
}
