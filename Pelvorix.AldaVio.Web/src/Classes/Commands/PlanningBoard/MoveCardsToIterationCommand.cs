/*
 * Moves planning board cards and their descendants to another iteration, then refreshes the board.
 * If the items or the iteration cannot be found, it shows an error message instead.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Settings;
using Pelvorix.AldaVio.Web.UI.Pages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class MoveCardsToIterationCommand : IPlanningBoardCommand
    {
        private readonly IBacklogItemService backlogItemService;
        private readonly IBacklogItemRepository backlogItemRepository;

        public MoveCardsToIterationCommand(IBacklogItemService backlogItemService, IBacklogItemRepository backlogItemRepository)
        {
            this.backlogItemService = backlogItemService;
            this.backlogItemRepository = backlogItemRepository;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            // Parameters are comma-separated, with the iteration id first and then the card ids.
            // For example, "12,101,102" moves cards 101 and 102 to iteration 12. Parsing happens
            // outside the try, so a non-number throws FormatException to the caller.
            List<int> backlogItemIdList = GetBacklogItemIdList(parameters);
            Backlog destinationBacklog = GetDestinationBacklog(parameters);

            try
            {
                // The move starts from the items and their descendants.
                BacklogItems backlogItemsAndDescendants = backlogItemRepository.GetBacklogItemHierarchyToMove(backlogItemIdList);
                backlogItemService.TransferBacklogItems(backlogItemsAndDescendants, backlogItemIdList, destinationBacklog);
                // The board and side panel are refreshed only after a successful transfer.
                planningBoard.PlanningViewChanged();
                planningBoard.UpdateSidePanel();
            }
            catch (ArgumentOutOfRangeException)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so this catch has to
                // stay first to be reachable.
                planningBoard.DisplayErrorMessage(Resources.NoWorkItemsFound);
            }
            catch (ArgumentException)
            {
                planningBoard.DisplayErrorMessage(Resources.IterationNotFound);
            }

            return string.Empty;
        }

        private List<int> GetBacklogItemIdList(string parameters)
        {
            List<string> ids = parameters.Split(',').ToList();
            // Drops the iteration id. If the parameters hold only that id, the resulting list is
            // empty.
            ids.RemoveAt(0);

            return ids.Select(id => int.Parse(id)).ToList();
        }

        private Backlog GetDestinationBacklog(string parameters)
        {
            int iterationId = int.Parse(parameters.Split(',')[0]);
            return new Backlog { Id = iterationId };
        }
    }
}
