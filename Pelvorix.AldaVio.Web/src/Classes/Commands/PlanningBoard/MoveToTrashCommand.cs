/*
 * Deletes backlog items chosen by id from either the planning board or the task board. Both entry
 * points parse the same comma-separated id string and pass it, with the currently cached backlog
 * items, to the backlog item service. They differ only in how the board is refreshed afterwards:
 * the planning board redraws its view and side panel, while the task board reloads its cards.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Classes.Commands.TaskBoard;
using Pelvorix.AldaVio.Web.UI.Pages;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class MoveToTrashCommand : IPlanningBoardCommand, ITaskBoardCommand
    {
        readonly IBacklogItemService backlogItemService;
        readonly IBacklogItemCacheService backlogItemCacheService;
        readonly IUserContext userContext;

        public MoveToTrashCommand(IBacklogItemService backlogItemService, IBacklogItemCacheService backlogItemCacheService, IUserContext userContext)
        {
            this.backlogItemService = backlogItemService;
            this.backlogItemCacheService = backlogItemCacheService;
            this.userContext = userContext;
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            var ids = GetIdsFromParameters(parameters);
            var backlogItems = backlogItemCacheService.GetCurrentBacklogItems();
            // The ids are applied against the cached item list, not a fresh query, so the cache
            // has to hold the items being deleted.
            backlogItemService.DeleteBacklogItems(backlogItems, ids);
            planningBoard.PlanningViewChanged();
            planningBoard.UpdateSidePanel();
            return string.Empty;
        }

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            var ids = GetIdsFromParameters(parameters);
            var backlogItems = backlogItemCacheService.GetCurrentBacklogItems();
            backlogItemService.DeleteBacklogItems(backlogItems, ids);
            taskBoard.LoadCardsFromRepositories();
            return string.Empty;
        }

        /// <summary>
        /// Example: "12,7" gives [12, 7], and duplicates are kept. Each part goes through
        /// int.Parse, so an empty part, as from an empty string or a trailing comma, throws
        /// FormatException.
        /// </summary>
        List<int> GetIdsFromParameters(string parameters)
        {
            return parameters.Split(',').Select(x => int.Parse(x)).ToList();

        }
    }
}
