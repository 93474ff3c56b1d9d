/*
 * Applies the project's configured commitment transition to each backlog item in the cache, then
 * tells the planning board that its view and side panel need refreshing. The command returns an
 * empty string, so the caller gets no payload back.
 */
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class CommitmentCommand : IPlanningBoardCommand
    {
        private readonly IBacklogItemCacheService backlogItemCacheService;
        private readonly IUserContext userContext;
        private readonly IBacklogItemService backlogItemService;

        public CommitmentCommand(IBacklogItemService backlogItemService, IUserContext userContext, IBacklogItemCacheService backlogItemCacheService)
        {
            this.backlogItemService = backlogItemService;
            this.backlogItemCacheService = backlogItemCacheService;
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            var currentProject = userContext.Project.CurrentProject;
            var currentBacklogItems = backlogItemCacheService.GetCurrentBacklogItems();

            foreach (var backlogItem in currentBacklogItems)
            {
                ApplyTransition(currentProject, backlogItem);
            }

            planningBoard.PlanningViewChanged();
            planningBoard.UpdateSidePanel();

            return string.Empty;
        }

        private void ApplyTransition(Domain.Projects.IProject project, Domain.Models.IBacklogItem backlogItem)
        {
            // The transition is looked up by the item's type name. A type with no commitment
            // transition gives null, and that item is left unchanged.
            var transition = project.AldaVioConfiguration.Features.Commitment.GetTransitionFor(backlogItem.BacklogItemType.Name);

            if (transition != null && transition.IsAllowedFor(backlogItem))
            {
                // Moves the item to the transition's target state, passing an empty string as the
                // third argument.
                backlogItemService.UpdateState(backlogItem, transition.To, string.Empty);
            }
        }
    }
}
