/*
 * Clears the work item type filter for three surfaces. The planning board and the recycle bin both
 * reset the shared PlanningBoardExcludedWorkItemTypes list. The task board resets its own list.
 * Each surface then refreshes in its own way.
 */
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.UI;
using Pelvorix.AldaVio.Web.UI.Pages;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class ToggleAllWorkItemTypesCommand : PlanningBoard.IPlanningBoardCommand, RecycleBin.IRecycleBinCommand, TaskBoard.ITaskBoardCommand
    {
        private readonly IUserContext userContext;

        public ToggleAllWorkItemTypesCommand(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // Replaces the excluded list with an empty one, so no type stays excluded. The refresh
            // calls after it pick up the new list.
            userContext.UserSettings.PlanningBoardExcludedWorkItemTypes = new List<string>();

            planningBoard.PlanningViewChanged();

            planningBoard.UpdateWorkItemTypesFilter();

            planningBoard.UpdateSidePanel();

            return string.Empty;
        }

        public void Execute(IRecycleBin recycleBin, string parameters)
        {
            // This is the same list the planning board clears, so resetting it here also shows
            // every type on the planning board.
            userContext.UserSettings.PlanningBoardExcludedWorkItemTypes = new List<string>();

            recycleBin.ClearCache();

            recycleBin.RefreshHeader();
        }

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            // The task board keeps its own excluded list, separate from the planning board's list.
            userContext.UserSettings.TaskBoardExcludedWorkItemTypes = new List<string>();

            // The page goes back to 1 before the reload, because the larger unfiltered card list
            // could make the old page number point somewhere else.
            userContext.View.TaskBoardCurrentPage = 1;

            taskBoard.LoadCardsFromRepositories();

            taskBoard.UpdateWorkItemTypesFilter();

            return string.Empty;
        }
    }
}
