/*
 * Handles a task board command that changes one task's state, then reloads the board's cards so
 * they show the change.
 */
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.Classes.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;

namespace Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard
{
    public class UpdateWarningZoneCardStateCommand : ITaskBoardCommand
    {
        private readonly ITaskBoardService taskBoardService;

        public UpdateWarningZoneCardStateCommand(ITaskBoardService taskBoardService)
        {
            this.taskBoardService = taskBoardService;
        }

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            // Parameters take the form "id,state"; for example, "315,Done" gives task 315 and
            // state Done. Each helper splits the text again, and only the first two
            // comma-separated fields are read.
            var taskId = GetIdFromParameters(parameters);
            var newState = GetStateFromParameters(parameters);

            taskBoardService.UpdateState(taskId, newState, string.Empty);
            taskBoard.LoadCardsFromRepositories();

            return string.Empty;
        }

        private string GetStateFromParameters(string parameters)
        {
            return parameters.Split(',')[1];
        }

        private int GetIdFromParameters(string parameters)
        {
            return int.Parse(parameters.Split(',')[0]);
        }
    }
}
