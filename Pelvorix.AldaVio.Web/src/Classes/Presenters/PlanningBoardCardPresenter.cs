/*
 * Turns backlog items into planning-board card DTOs. The parameterless overload yields only
 * top-level items, those for which GetParent returns null. The overload with a parent id yields
 * that item's children. Each DTO receives the presenter itself. ToList runs the lazy iterators at
 * once, so the result reflects the collection at the time of the call.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Classes.Presenters
{
    public class PlanningBoardCardPresenter
    {
        private readonly BacklogItems backlogItems;

        public PlanningBoardCardPresenter(BacklogItems items)
        {
            backlogItems = items;
        }

        public List<PlanningBoardCardDTO> GetCardsPresentation()
        {
            return BuildCardPresentation().ToList();
        }

        public List<PlanningBoardCardDTO> GetCardsPresentation(int parentId)
        {
            return BuildCardPresentationWithParent(parentId).ToList();
        }

        private IEnumerable<PlanningBoardCardDTO> BuildCardPresentationWithParent(int parentId)
        {
            foreach (IBacklogItem backlogItem in backlogItems.GetChildren(parentId))
            {
                yield return new PlanningBoardCardDTO(backlogItem, this);
            }
        }

        private IEnumerable<PlanningBoardCardDTO> BuildCardPresentation()
        {
            foreach (IBacklogItem backlogItem in backlogItems)
            {
                if (backlogItems.GetParent(backlogItem) == null)
                {
                    yield return new PlanningBoardCardDTO(backlogItem, this);
                }
            }
        }
    }
}
