/*
 * Moves a dragged card on the planning board. The card is relinked when its parent changed, then
 * re-ranked between its new neighbours, and every rankable item the ranking action returns is
 * saved. The board reloads its cards after the relink and again after the ranking, so the ranking
 * reads the relinked state.
 */
using Pelvorix.AldaVio.Domain.Ranking;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class RankCommand : IPlanningBoardCommand, IRankCommand
    {
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly ILinkCommand linkCommand;

        public RankCommand(IBacklogItemRepository backlogItemRepository, ILinkCommand linkCommand)
        {
            this.backlogItemRepository = backlogItemRepository;
            this.linkCommand = linkCommand;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // Expects four comma-separated integers in the order current parent, previous,
            // dragged, next; fewer fields or non-numeric text throw. Example: "12,5,8,0" means
            // parent 12, previous 5, dragged 8 and next 0.
            var parameterArray = parameters.Split(',');
            var currentParentId = int.Parse(parameterArray[0]);
            var previousId = int.Parse(parameterArray[1]);
            var draggedId = int.Parse(parameterArray[2]);
            var nextId = int.Parse(parameterArray[3]);

            var backlogItems = planningBoard.GetBacklogItems();
            // The original parent is read before anything changes, so that UpdateLink can tell
            // whether the drop moved the card to another parent.
            var originalParentId = backlogItems.GetById(draggedId).ParentId;

            ApplyRanking(planningBoard, originalParentId, currentParentId, previousId, draggedId, nextId);

            return string.Empty;
        }

        public void ApplyRanking(IPlanningBoard planningBoard, int originalParentId, int currentParentId, int previousId, int draggedId, int nextId)
        {
            UpdateLink(draggedId, originalParentId, currentParentId);
            planningBoard.LoadCardsFromRepositories();
            RankItems(planningBoard, previousId, draggedId, nextId);
            planningBoard.LoadCardsFromRepositories();
        }

        public void RankItems(IPlanningBoard planningBoardPage, int previousId, int draggedId, int nextId)
        {
            // With no neighbour on either side there is nothing to rank against, so no ranks are
            // saved.
            if (previousId == 0 && nextId == 0)
            {
                return;
            }

            var currentBacklogItems = planningBoardPage.GetBacklogItems();
            var previousItem = currentBacklogItems.GetById(previousId);
            var draggedItem = currentBacklogItems.GetById(draggedId);
            var nextItem = currentBacklogItems.GetById(nextId);

            // A next id of 0 means the card landed last, so the previous item becomes the target;
            // in the example above that is item 5.
            var isBeingDroppedOnTheBottom = (nextId == 0);

            var targetItem = isBeingDroppedOnTheBottom ? previousItem : nextItem;

            var rankingAction = new RankingAction(currentBacklogItems, targetItem, isBeingDroppedOnTheBottom, draggedItem);
            backlogItemRepository.UpdateAll(rankingAction.Rank().Rankable);
        }

        private void UpdateLink(int draggedId, int originalParentId, int currentParentId)
        {
            if (originalParentId != currentParentId)
            {
                linkCommand.RelinkItem(draggedId, currentParentId);
            }
        }
    }
}
