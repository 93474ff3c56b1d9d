/*
 * Builds the shared licensing view model for the feature named by a string id.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
   public interface ILicensingPresenter
   {
      LicensingViewModel GetLicensingViewModel(string featureId);
   }
}
