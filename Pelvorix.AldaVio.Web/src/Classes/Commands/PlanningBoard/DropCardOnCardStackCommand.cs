/*
 * Handles a card dropped onto a card stack of the planning board. Execute reads the target stack
 * number and the dragged item id from its comma-separated parameters. MoveOnCardStack then ranks
 * the item against the first item of that stack, placing it on one side or the other of that item.
 * The ranking is delegated to the injected rank command, after which the board is told its view
 * changed.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Pagination;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class DropCardOnCardStackCommand : IPlanningBoardCommand
    {
        private readonly IUserContext userContext;
        private readonly IRankCommand rankCommand;

        public DropCardOnCardStackCommand(IUserContext userContext, IRankCommand rankCommand)
        {
            this.userContext = userContext;
            this.rankCommand = rankCommand;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // Expects "stack,itemId", for example "3,42"; int.Parse throws on non-numeric tokens,
            // and fewer than two tokens throws on indexing.
            string[] tokens = parameters.Split(',');

            int targetStackId = int.Parse(tokens[0]);
            int draggedId = int.Parse(tokens[1]);

            MoveOnCardStack(planningBoard, draggedId, targetStackId);

            planningBoard.PlanningViewChanged();

            return string.Empty;
        }

        private void MoveOnCardStack(IPlanningBoard planningBoard, int draggedId, int cardStackNumber)
        {
            BacklogItems items = planningBoard.GetBacklogItems();
            // Stacks are rebuilt from the current items with the user's cards-per-stack setting,
            // so stack numbers match the layout the user sees.
            var cardStacks = new CardStacks(items, userContext.UserSettings.CardsPerStack);

            int firstItemOfTargetStack = cardStacks.GetFirstItemFromStack(cardStackNumber);
            int currentCardStack = userContext.View.CurrentStack;

            int previousId = 0;
            int nextId = 0;

            int parentId = items.GetById(draggedId).ParentId;

            // Only a root item (parentId 0) moved to a later stack than the current one gets the
            // stack's first item as its previous neighbour; every other drop passes it as the next
            // neighbour.
            if (parentId == 0 && currentCardStack < cardStackNumber)
            {
                previousId = firstItemOfTargetStack; 
            }
            else
            {
                nextId = firstItemOfTargetStack; 
            }

            rankCommand.ApplyRanking(planningBoard, parentId, 0, previousId, draggedId, nextId);
        }
    }
}
