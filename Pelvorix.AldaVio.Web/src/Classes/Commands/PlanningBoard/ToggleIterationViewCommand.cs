/*
 * Flips the user's "view all iterations" favorite setting, then checks whether the currently
 * selected iteration is still visible under the new setting. If it is, the planning board
 * refreshes in place; if not, the change-iteration command switches the board to the root backlog.
 */
using Pelvorix.AldaVio.Web.Classes.Session;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class ToggleIterationViewCommand : IPlanningBoardCommand
    {
        private readonly ChangeIterationCommand changeIterationCommand;
        private readonly IBacklogCacheService backlogCacheService;
        private readonly IUserContext userContext;

        public ToggleIterationViewCommand(ChangeIterationCommand changeIterationCommand, IUserContext userContext, IBacklogCacheService backlogCacheService)
        {
            this.changeIterationCommand = changeIterationCommand;
            this.backlogCacheService = backlogCacheService;
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // The flag is flipped first because IsSelectedIterationVisible reads the new value.
            userContext.Favorites.ViewAllIterations = !userContext.Favorites.ViewAllIterations;

            if (IsSelectedIterationVisible())
            {
                // The selected iteration stays visible, so CurrentStack is reset to 1 before the
                // planning view and side panel refresh.
                userContext.View.CurrentStack = 1;
                planningBoard.PlanningViewChanged();
                planningBoard.UpdateSidePanel();
                return string.Empty;
            }

            // Reached only when the flag is now off and the selected iteration is not a favorite.
            // No refresh calls are made on this path.
            changeIterationCommand.Execute(planningBoard, backlogCacheService.RootBacklog.Id);
            return string.Empty;
        }

        /// <summary>
        /// Returns true whenever all iterations are shown. Otherwise it returns whether the
        /// project's current IterationId is a favorite.
        /// </summary>
        private bool IsSelectedIterationVisible()
        {
            if (userContext.Favorites.ViewAllIterations)
            {
                return true;
            }

            return userContext.IsFavoriteIteration(userContext.Project.IterationId);
        }
    }
}
