/*
 * Collapses every parent of the current backlog items for whichever board invokes it, by writing
 * into the user's view state for that board. Both Execute overloads ignore their board and
 * parameters arguments and return an empty string.
 */
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard;
using Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    /// <summary>
    /// Collapses every parent of the current backlog items; the task board and planning board keep
    /// separate collapse states.
    /// </summary>
    public class CollapseAllParentsCommand : ITaskBoardCommand, IPlanningBoardCommand
    {
        private readonly IUserContext userContext;

        public CollapseAllParentsCommand(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            // Only the task board's collapse state changes here. No refresh call is made on the
            // board itself.
            userContext.View.TaskBoardParentsView.CollapseAll(userContext.Project.CurrentBacklogItems.Parents);

            return string.Empty;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            userContext.View.PlanningBoardParentsView.CollapseAll(userContext.Project.CurrentBacklogItems.Parents);

            return string.Empty;
        }
    }
}
