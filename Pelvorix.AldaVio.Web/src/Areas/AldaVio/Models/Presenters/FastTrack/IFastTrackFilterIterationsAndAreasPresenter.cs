/*
 * Supplies the fast track view model for filtering by iterations and areas; the method takes no
 * arguments.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
   public interface IFastTrackFilterIterationsAndAreasPresenter
   {
      FilterIterationsAndAreasViewModel GetFilterIterationsAndAreasViewModel();
   }
}
