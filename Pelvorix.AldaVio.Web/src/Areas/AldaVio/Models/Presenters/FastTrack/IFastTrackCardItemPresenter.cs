/*
 * Maps backlog items to fast track card view models, either a whole item set or a single item,
 * each against the board and the list of work item type names allowing children.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
   public interface IFastTrackCardItemPresenter
   {
      IEnumerable<CardItemViewModel> GetCardItemViewModels(FastTrackBoard fastTrackBoard, BacklogItems backlogItems, List<string> typesAllowingChildren);
      CardItemViewModel GetCardItemViewModel(FastTrackBoard fastTrackBoard, IBacklogItem backlogItem, List<string> typesAllowingChildren);
   }
}
