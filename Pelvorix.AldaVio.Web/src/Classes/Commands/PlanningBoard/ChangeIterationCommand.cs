/*
 * Switches the user's current iteration on the planning board. The parameter text is parsed as an
 * iteration id and stored in the user's project context, together with that iteration's backlog
 * from the cache service. The board is then told to redraw its cards and side panel. The string
 * overload always returns an empty string.
 */
using Pelvorix.AldaVio.Web.Classes.Session;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class ChangeIterationCommand : IPlanningBoardCommand
    {
        private readonly IUserContext userContext;
        private readonly IBacklogCacheService backlogCacheService;

        public ChangeIterationCommand(IUserContext userContext, IBacklogCacheService backlogCacheService)
        {
            this.userContext = userContext;
            this.backlogCacheService = backlogCacheService;
        }

        #region IPlanningBoardCommand Members

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            Execute(planningBoard, GetIterationId(parameters));
            return string.Empty;
        }

        public void Execute(IPlanningBoard planningBoard, int iterationId)
        {
            userContext.Project.IterationId = iterationId;
            userContext.Project.CurrentBacklog = backlogCacheService.GetBacklog(iterationId);

            // Resets the view's current stack to 1 before the board redraws.
            userContext.View.CurrentStack = 1;

            // On the PlanningBoard page this clears both caches and refreshes the cards, so the
            // context must already hold the new iteration and backlog.
            planningBoard.PlanningViewChanged();
            planningBoard.UpdateSidePanel();
        }

        #endregion

        private int GetIterationId(string parameters)
        {
            return int.Parse(parameters);
        }
    }
}
