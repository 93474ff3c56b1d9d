/*
 * Produces the top-level fast track view model, taking no arguments.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack
{
   public interface IFastTrackPresenter
   {
      FastTrackViewModel GetFastTrackViewModel();
   }
}
