/*
 * Lays out fast track board columns by producing an indexable list of column view models from the
 * board, its backlog items and the type names allowing children.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
   public interface IFastTrackColumnPresenter
   {
      IList<ColumnViewModel> GetColumnsViewModels(
         FastTrackBoard fastTrackBoard,
         BacklogItems backlogItems,
         List<string> typesAllowingChildren);
   }
}
