/*
 * Runs the planning-board approval command. It parses the item id from the parameters, finds that
 * item among the cached current backlog items, and moves it to the target state of the first
 * configured approval transition that allows it. It then refreshes the planning view and the side
 * panel.
 */
using System.Linq;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Classes.Presenters;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class ApprovalCommand : IPlanningBoardCommand
    {
        private readonly IBacklogItemService backlogItemService;
        private readonly IBacklogItemCacheService backlogItemCacheService;
        private readonly IUserContext userContext;

        public ApprovalCommand(IBacklogItemService backlogItemService, IBacklogItemCacheService backlogItemCacheService, IUserContext userContext)
        {
            this.backlogItemService = backlogItemService;
            this.backlogItemCacheService = backlogItemCacheService;
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // int.Parse throws a FormatException on empty or non-numeric parameters, so nothing
            // after this line runs.
            int workItemId = int.Parse(parameters);

            var backlogItems = backlogItemCacheService.GetCurrentBacklogItems();

            var backlogItem = backlogItems.GetById(workItemId);
            // The first allowed transition wins, in configuration order. If no transition allows
            // the item, its state is left unchanged, but the board is still refreshed below.
            var transition = userContext.Project.CurrentProject.AldaVioConfiguration.Features.Approval.FirstOrDefault(t => t.IsAllowedFor(backlogItem));
            if (transition != null)
                backlogItemService.UpdateState(backlogItem, transition.To);

            planningBoard.PlanningViewChanged();
            planningBoard.UpdateSidePanel();

            // The command reports no result text.
            return string.Empty;
        }
    }
}
