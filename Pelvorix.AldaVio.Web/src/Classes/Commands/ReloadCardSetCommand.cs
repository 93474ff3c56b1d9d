/*
 * One command shared by the planning board, recycle bin and task board. Each entry point first
 * applies the show-all flag from the parameters to the current project context. It then tells its
 * own view to reload or refresh, so the reload sees the new flag.
 */
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard;
using Pelvorix.AldaVio.Web.Classes.Commands.RecycleBin;
using Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard;
using Pelvorix.AldaVio.Web.Classes.Presenters;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class ReloadCardSetCommand : IPlanningBoardCommand, IRecycleBinCommand, ITaskBoardCommand
    {
        private readonly IUserContext userContext;
        public ReloadCardSetCommand(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // The flag is set before the refresh calls so the reloaded view uses the updated
            // ShowAllItems value.
            Execute(parameters);
            planningBoard.PlanningViewChanged();
            planningBoard.UpdateSidePanel();
            return string.Empty;
        }


        public void Execute(IRecycleBin recycleBin, string parameters)
        {
            Execute(parameters);
            recycleBin.ClearCache();
        }

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            Execute(parameters);
            taskBoard.LoadCardsFromRepositories();
            taskBoard.UpdateIterations();

            return string.Empty;
        }

        /// <summary>
        /// Only text that bool.TryParse accepts, such as "true" or "False", changes the flag. Null
        /// or any other text leaves ShowAllItems unchanged, and the callers still refresh.
        /// </summary>
        private void Execute(string parameters)
        {
            bool showAll;
            if (bool.TryParse(parameters, out showAll))
            {
                userContext.Project.ShowAllItems = showAll;
            }
        }
    }
}
