/*
 * Builds the parent items view model of a fast track board from its backlog items and a backlog.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
   public interface IFastTrackParentItemsPresenter
   {
      ParentItemsViewModel GetParentItemsViewModel(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, Backlog backlog);
   }
}
