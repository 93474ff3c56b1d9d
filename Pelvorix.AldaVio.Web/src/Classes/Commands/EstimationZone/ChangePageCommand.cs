/*
 * Moves the estimation zone by a signed number of pages. The step from the request is added to the
 * page stored in the user's settings, a view model is built from the estimation board items, and
 * that view model is returned as JSON.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.EstimationBoard;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard;

namespace Pelvorix.AldaVio.Web.Classes.Commands.EstimationZone
{
    public class ChangePageCommand : IEstimationZoneCommand
    {
        private readonly IUserContext userContext;
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IEstimationBoardPresenter estimationBoardPresenter;

        public ChangePageCommand(IBacklogItemRepository backlogItemRepository, IEstimationBoardPresenter estimationBoardPresenter, IUserContext userContext)
        {
            this.backlogItemRepository = backlogItemRepository;
            this.estimationBoardPresenter = estimationBoardPresenter;
            this.userContext = userContext;
        }
        
        public string Execute(IEstimationZone estimationZone, string parameters)
        {
            // The parameters must be a signed integer step, and int.Parse throws on anything else.
            // Example: with the stored page at 3 and parameters "-1", page 2 is stored.
            int direction = int.Parse(parameters);
            JsonSerializationService jsonSerializer = new JsonSerializationService();
            // The new page is written to the settings before the view model is built.
            this.userContext.UserSettings.EstimationZoneCurrentPage = this.userContext.UserSettings.EstimationZoneCurrentPage + direction;
            
            // Takes the backlog item group stored under the key 0.0 of the estimation board
            // lookup.
            BacklogItems backlogItems = this.backlogItemRepository.GetEstimationBoardBacklogItems()[0.0];
            PageViewModel pageViewModel = this.estimationBoardPresenter.GetCurrentPageViewModel(backlogItems);
            
            return jsonSerializer.Serialize(pageViewModel);
        }
    }
}
