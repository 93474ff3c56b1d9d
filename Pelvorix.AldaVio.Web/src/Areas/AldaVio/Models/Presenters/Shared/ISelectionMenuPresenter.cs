/*
 * Supplies the shared selection menu view model, taking no arguments.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
   public interface ISelectionMenuPresenter
   {
      SelectionMenuViewModel GetSelectionMenuViewModel();
   }
}
