using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public interface ITaskBoardService
    {
        /// <summary>
        /// Sets a backlog item's state from the task board and returns the updated item. The column
        /// type says which kind of column the item was dropped on.
        /// </summary>
        IBacklogItem UpdateState(int backlogItemId, string state, string columnType);
    }
}
