/*
 * Supplies the shared custom selection view model; the method takes no arguments.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
   public interface ICustomSelectionPresenter
   {
      CustomSelectionViewModel GetCustomSelectionViewModel();
   }
}
