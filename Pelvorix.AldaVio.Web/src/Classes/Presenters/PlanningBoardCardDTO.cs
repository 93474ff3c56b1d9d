/*
 * Pairs a backlog item with its child cards, which the presenter supplies by the item's id.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Classes.Presenters
{
    public class PlanningBoardCardDTO
    {
        public IBacklogItem BacklogItem { get; private set; }
        public List<PlanningBoardCardDTO> Children { get; private set; }

        public PlanningBoardCardDTO(IBacklogItem backlogItem, PlanningBoardCardPresenter planningBoardCardPresenter)
        {
            BacklogItem = backlogItem;
            // Children are fetched once, here in the constructor.
            Children = planningBoardCardPresenter.GetCardsPresentation(backlogItem.Id);
        }
    }
}
