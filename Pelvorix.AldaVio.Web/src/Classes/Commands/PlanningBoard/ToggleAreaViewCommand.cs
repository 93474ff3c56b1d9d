/*
 * Flips the "view all areas" favourite and then keeps the current area if it is still visible, or
 * moves to the root area if it is not. If the area is still shown, it resets the view to stack 1
 * and refreshes the board and side panel. Otherwise it hands off to ChangeAreaCommand with the
 * project's root area id. Both paths return an empty string.
 */
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class ToggleAreaViewCommand : IPlanningBoardCommand
    {
        private readonly ChangeAreaCommand changeAreaCommand;
        private readonly IUserContext userContext;
        private readonly IAreaRepository areaRepository;

        public ToggleAreaViewCommand(ChangeAreaCommand changeAreaCommand, IUserContext userContext, IAreaRepository areaRepository)
        {
            this.changeAreaCommand = changeAreaCommand;
            this.areaRepository = areaRepository;
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // The flag is flipped before the visibility check, so IsSelectedAreaVisible tests the
            // new setting.
            userContext.Favorites.ViewAllAreas = !userContext.Favorites.ViewAllAreas;
            if (IsSelectedAreaVisible())
            {
                userContext.View.CurrentStack = 1;
                planningBoard.PlanningViewChanged();
                planningBoard.UpdateSidePanel();
                return string.Empty;
            }

            changeAreaCommand.Execute(planningBoard, userContext.Project.RootArea.Id);
            return string.Empty;
        }

        /// <summary>
        /// Every area is visible while all areas are shown. Otherwise the current area counts only
        /// if it is one of the user's favourites.
        /// </summary>
        private bool IsSelectedAreaVisible()
        {
            if(userContext.Favorites.ViewAllAreas)
            {
                return true;
            }

            return userContext.IsFavoriteArea(userContext.Project.AreaId);
        }       
    }
}
