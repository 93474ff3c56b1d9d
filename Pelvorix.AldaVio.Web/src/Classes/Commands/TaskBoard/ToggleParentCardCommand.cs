/*
 * Toggles a parent card in the user's view state, keyed by the backlog id parsed from the
 * parameter text. The task board overload toggles the task board parents view and the planning
 * board overload toggles the planning board parents view. Both overloads return an empty string,
 * and int.Parse throws on non-numeric text.
 */
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard
{
    public class ToggleParentCardCommand : ITaskBoardCommand, PlanningBoard.IPlanningBoardCommand
    {
        private readonly IUserContext userContext;

        public ToggleParentCardCommand(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        #region ITaskBoardCommand Members

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            int parentBacklogId = int.Parse(parameters);
            userContext.View.TaskBoardParentsView.Toggle(parentBacklogId);

            return string.Empty;
        }

        #endregion

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            int parentBacklogId = int.Parse(parameters);
            userContext.View.PlanningBoardParentsView.Toggle(parentBacklogId);

            return string.Empty;
        }
    }
}
