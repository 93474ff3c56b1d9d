/*
 * Builds the task board's parent items view model from a set of backlog items.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
   public interface IParentItemsPresenter
   {
      ParentItemsViewModel GetParentItemsViewModel(BacklogItems backlogItems);
   }
}
