/*
 * Creates a work item from a JSON request, places it under a parent and returns a JSON result to
 * the quick-add caller. The new item takes its iteration and area from the parent when the parent
 * is on the board, and from the user's project context otherwise. The item is saved and relinked
 * to the parent, and the board reloads its cards before the result is built.
 */
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class NewWorkItemCommand : IPlanningBoardCommand
    {
        private readonly JsonSerializationService jsonSerializer;
        private readonly IUserContext userContext;
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly ILinkCommand linkCommand;
        private readonly INextChildRankCommand nextChildRankCommand;

        public NewWorkItemCommand(JsonSerializationService jsonSerializer, IUserContext userContext, IBacklogItemRepository backlogItemRepository, ILinkCommand linkCommand, INextChildRankCommand nextChildRankCommand)
        {
            this.jsonSerializer = jsonSerializer;
            this.userContext = userContext;
            this.backlogItemRepository = backlogItemRepository;
            this.linkCommand = linkCommand;
            this.nextChildRankCommand = nextChildRankCommand;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            var newWorkItemDto = jsonSerializer.Deserialize<NewWorkItemDto>(parameters);
            var projectContext = userContext.Project;
            var parent = planningBoard.GetBacklogItems().GetById(newWorkItemDto.ParentId);
            var backlogItem = projectContext.CurrentProject.CreateBacklogItem(newWorkItemDto.WorkItemType);

            backlogItem.Title = newWorkItemDto.WorkItemTitle;
            // Example: ParentId 42, found on the board with IterationId 7, gives the new item
            // iteration 7. A ParentId not found on the board falls back to the context's
            // iteration, and the area on the next line follows the same rule.
            backlogItem.IterationId = parent == null ? projectContext.IterationId : parent.IterationId;
            backlogItem.AreaId = parent == null ? projectContext.AreaId : parent.AreaId;
            backlogItem.AssignedTo = string.Empty;
            backlogItem.Rank = newWorkItemDto.Rank;

            // Saving comes first because it yields the id that both the relink and the result
            // need.
            var id = backlogItemRepository.Save(backlogItem);

            linkCommand.RelinkItem(id, newWorkItemDto.ParentId);
            planningBoard.LoadCardsFromRepositories();

            // NextChildRank is computed after the save and the relink, for the same ParentId the
            // request named.
            return jsonSerializer.Serialize(new QuickAddResultDto { Id = id, CanBeApproved = projectContext.CurrentProject.AldaVioConfiguration.Features.Approval.CanBeApproved(backlogItem), NextChildRank = nextChildRankCommand.Execute(newWorkItemDto.ParentId) });
        }
    }

    public class NewWorkItemDto
    {
        public string WorkItemType { get; set; }
        public string WorkItemTitle { get; set; }
        public int ParentId { get; set; }
        public int Rank { get; set; }
    }
}
