/*
 * Toggles one work item type, passed as the command parameters, in or out of a user's excluded
 * list. The planning board and the recycle bin share PlanningBoardExcludedWorkItemTypes, while the
 * task board has its own list. Each Execute writes the changed list back to the settings and then
 * refreshes its own host.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard;
using Pelvorix.AldaVio.Web.Classes.Commands.RecycleBin;
using Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard;
using Pelvorix.AldaVio.Web.Classes.Session;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class ToggleWorkItemTypeCommand : IPlanningBoardCommand, IRecycleBinCommand, ITaskBoardCommand
    {
        private readonly IUserContext userContext;

        public ToggleWorkItemTypeCommand(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            var userSettings = userContext.UserSettings;

            // The list is changed in place and returned, and assigning it back still runs the
            // UserSettings setter for the same instance.
            userSettings.PlanningBoardExcludedWorkItemTypes = ToggleWorkItemTypeVisibility(userSettings.PlanningBoardExcludedWorkItemTypes, parameters);
            planningBoard.PlanningViewChanged();
            planningBoard.UpdateWorkItemTypesFilter();
            planningBoard.UpdateSidePanel();

            return string.Empty;
        }

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            var userSettings = userContext.UserSettings;

            userSettings.TaskBoardExcludedWorkItemTypes = ToggleWorkItemTypeVisibility(userSettings.TaskBoardExcludedWorkItemTypes, parameters);
            // The filtered card set changes, so paging restarts at page 1 before the cards reload.
            userContext.View.TaskBoardCurrentPage = 1;
            taskBoard.LoadCardsFromRepositories();
            taskBoard.UpdateWorkItemTypesFilter();

            return string.Empty;
        }

        public void Execute(IRecycleBin recycleBin, string parameters)
        {
            var userSettings = userContext.UserSettings;

            // This is the same list the planning board uses, so toggling a type here also changes
            // the planning board filter.
            userSettings.PlanningBoardExcludedWorkItemTypes = ToggleWorkItemTypeVisibility(userSettings.PlanningBoardExcludedWorkItemTypes, parameters);
            // The cache is cleared before the header refreshes, so the header is rebuilt from a
            // cleared cache.
            recycleBin.ClearCache();
            recycleBin.RefreshHeader();
        }

        /// <summary>
        /// Matching uses default string equality, so it is case-sensitive. Example: with ["Bug"],
        /// the parameter "Bug" leaves [], and "Task" gives ["Bug","Task"]. Add runs only when the
        /// type is absent, so this method adds no duplicates.
        /// </summary>
        private static List<string> ToggleWorkItemTypeVisibility(List<string> excludedTypes, string workItemType)
        {
            if (excludedTypes.Contains(workItemType))
            {
                excludedTypes.Remove(workItemType);
            }
            else
            {
                excludedTypes.Add(workItemType);
            }

            return excludedTypes;
        }
    }
}
