/*
 * Builds the child items popup view model for one parent backlog item on a fast track board.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
   public interface IFastTrackChildItemsPopupPresenter
   {
      ChildItemsPopupViewModel GetChildItemPopupModel(IBacklogItem parentItem, FastTrackBoard fastTrackBoard);
   }
}
