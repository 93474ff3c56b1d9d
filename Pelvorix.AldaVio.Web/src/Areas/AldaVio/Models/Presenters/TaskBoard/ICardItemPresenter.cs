/*
 * Maps backlog items to task board card view models, for a whole item set or one item, each
 * against a fast track board and the type names allowing children, with the same shape as the fast
 * track card contract.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
   public interface ICardItemPresenter
   {
      IEnumerable<CardItemViewModel> GetCardItemViewModels(
         FastTrackBoard fastTrackBoard,
         BacklogItems backlogItems,
         List<string> typesAllowingChildren);

      CardItemViewModel GetCardItemViewModel(
         FastTrackBoard fastTrackBoard,
         IBacklogItem backlogItem,
         List<string> typesAllowingChildren);
   }
}
