/*
 * Moves planning board cards to another area. The parameter text is a comma list whose first entry
 * is the destination area id and whose remaining entries are backlog item ids. For example,
 * "7,12,15" moves items 12 and 15 to area 7 of the current project. The hierarchy under those
 * items is passed, together with the ids and the area, to the backlog item service. The board then
 * redraws its cards and side panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Settings;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class MoveCardsToAreaCommand : IPlanningBoardCommand
    {
        private readonly IBacklogItemService backlogItemService;
        private readonly IAreaRepository areaRepository;
        private readonly IUserContext userContext;
        private readonly IBacklogItemRepository backlogItemRepository;

        public MoveCardsToAreaCommand(IBacklogItemService backlogItemService, IAreaRepository areaRepository, IUserContext userContext, IBacklogItemRepository backlogItemRepository)
        {
            this.backlogItemService = backlogItemService;
            this.areaRepository = areaRepository;
            this.userContext = userContext;
            this.backlogItemRepository = backlogItemRepository;
        }

        #region IPlanningBoardCommand Members

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // Both parsers and the area lookup run before any transfer, so a non-numeric entry
            // throws a FormatException and nothing moves.
            List<int> backlogItemIdList = GetBacklogItemIdList(parameters);
            Area destinationArea = GetDestinationArea(parameters, userContext.Project.CurrentProject.Id);

            // Descendants are read from the repository, so items hidden by the board's filter move
            // too.
            var descendantBacklogItem = backlogItemRepository.GetBacklogItemHierarchyToMove(backlogItemIdList);
            backlogItemService.TransferBacklogItems(descendantBacklogItem, backlogItemIdList, destinationArea);

            planningBoard.PlanningViewChanged();
            planningBoard.UpdateSidePanel();

            return string.Empty;
        }

        #endregion

        private List<int> GetBacklogItemIdList(string parameters)
        {
            List<string> parameterSplitList = parameters.Split(',').ToList();
            // Drops the area id at index 0 so that only item ids remain; with "7" alone the list
            // is empty.
            parameterSplitList.RemoveAt(0);

            return parameterSplitList.Select(id => int.Parse(id)).ToList();
        }

        private Area GetDestinationArea(string parameters, int projectId)
        {
            // Only the first comma-separated entry is read here, so the item ids after it never
            // affect the area.
            int destinationAreaId = int.Parse(parameters.Split(',')[0]);
            return areaRepository.FindById(projectId, destinationAreaId);
        }
        
    }
}
