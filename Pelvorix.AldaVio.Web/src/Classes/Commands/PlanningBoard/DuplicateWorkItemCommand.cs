/*
 * Duplicates a backlog item on the planning board and ranks the copy. The copy is placed under the
 * same parent as the original, ahead of a given item. The board then reloads its cards, and the
 * command returns the new item's id and approval flag as JSON.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class DuplicateWorkItemCommand : IPlanningBoardCommand
    {
        private readonly JsonSerializationService jsonSerializer;
        private readonly IUserContext userContext;
        private readonly IBacklogItemRepository backlogItemRepository;
        private readonly IRankCommand rankCommand;

        public DuplicateWorkItemCommand(JsonSerializationService jsonSerializer, IUserContext userContext, IBacklogItemRepository backlogItemRepository, IRankCommand rankCommand)
        {
            this.jsonSerializer = jsonSerializer;
            this.userContext = userContext;
            this.backlogItemRepository = backlogItemRepository;
            this.rankCommand = rankCommand;
        }

        /// <summary>
        /// The steps run in this order: look up the original on the board, duplicate it in the
        /// repository, rank the copy, reload the board's cards, and serialize the result. Ranking
        /// needs the new id, so it can only come after the duplication.
        /// </summary>
        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // Parameters have the form "id,rankedBeforeId". For example, "42,17" duplicates item
            // 42 and ranks the copy relative to item 17. A missing second value throws an index
            // error, and text that is not a number throws a FormatException.
            var ids = parameters.Split(',');

            var id = int.Parse(ids[0]);
            var rankedBeforeId = int.Parse(ids[1]);

            // The project context is read here, and the approval check on the new item uses it
            // when the result is built.
            var projectContext = userContext.Project;

            // Get the existing one.
            var currentBacklogItem = planningBoard.GetBacklogItems().GetById(id);

            // Duplicate it.
            var newBacklogItem = backlogItemRepository.Duplicate(currentBacklogItem);

            // Applied the ranking.
            rankCommand.ApplyRanking(planningBoard, 0, currentBacklogItem.ParentId, currentBacklogItem.Id, newBacklogItem.Id, rankedBeforeId);

            // Load current cards from repositories.
            planningBoard.LoadCardsFromRepositories();

            // Return the duplicated item.
            return jsonSerializer.Serialize(new QuickAddResultDto
                                                {
                                                    Id = newBacklogItem.Id,
                                                    CanBeApproved =
                                                        projectContext.CurrentProject.AldaVioConfiguration.Features
                                                            .Approval.CanBeApproved(newBacklogItem)
                                                });
        }
    }
}
