using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Classes.Services;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard
{
    public class ChangeAreaCommand : ITaskBoardCommand
    {
        private readonly IAreaRepository areaRepository;
        private readonly IUserContext userContext;

        public ChangeAreaCommand(IAreaRepository areaRepository, IUserContext userContext)
        {
            this.areaRepository = areaRepository;
            this.userContext = userContext;
        }

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            // Clear the task board's current page reset, since we're getting a whole new list of cards.
            userContext.View.TaskBoardCurrentPage = 1;

            // Load the new Area (and clear the previous one).
            userContext.Project.CurrentArea = GetSelectedArea(parameters);
            userContext.Project.AreaId = userContext.Project.CurrentArea.Id;

            // Load everything.
            taskBoard.LoadCardsFromRepositories();

            // Return no text.
            return string.Empty;
        }

        private Pelvorix.AldaVio.Domain.Models.Area GetSelectedArea(string parameters)
        {
            var selectedAreaId = int.Parse(parameters);

            return areaRepository.FindById(userContext.Project.CurrentProject.Id, selectedAreaId);
        }
    }
}
