/*
 * Computes a rank for a new child of a backlog item. It reads the currently cached backlog items,
 * takes the last child of the given item, and returns that child's rank plus 1000000, or 0 when
 * there are no children. Both board entry points go through the string overload. That overload
 * parses the id and formats the rank with the invariant culture, so the board can return it as
 * plain text.
 */
using System;
using System.Linq;
using System.Web;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class NextChildRankCommand : PlanningBoard.IPlanningBoardCommand,  TaskBoard.ITaskBoardCommand, INextChildRankCommand
    {
        private readonly IBacklogItemCacheService backlogItemCacheService;

        public NextChildRankCommand(IBacklogItemCacheService backlogItemCacheService)
        {
            this.backlogItemCacheService = backlogItemCacheService;
        }

        #region ITaskBoardCommand Members

        public string Execute(ITaskBoard taskBoard, string parameters)
        {
            return Execute(parameters);
        }

        public string Execute(IPlanningBoard planningBoard, string parameters)
        {
            return Execute(parameters);
        }

        /// <summary>
        /// int.Parse throws a FormatException on non-numeric text. The invariant culture keeps the
        /// returned digits free of culture-specific separators.
        /// </summary>
        private string Execute(string parameters)
        {
            return Execute(int.Parse(parameters)).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion

        public int Execute(int backlogId)
        {
            var backlogItems = backlogItemCacheService.GetCurrentBacklogItems();
            var children = backlogItems.GetChildren(backlogId);
            var child = children.LastOrDefault();

            // For example, a last child with Rank 3000000 gives 4000000.
            if (child != null)
                return Convert.ToInt32(child.Rank + 1000000);

            return 0;
        }
    }
}
