/*
 * Builds the invalid license view model from the web access context and the string id of the
 * feature concerned.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.InvalidLicense;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.InvalidLicense
{
   public interface IInvalidLicensePresenter
   {
      InvalidLicenseViewModel GetInvalidLicenseViewModel(TfsWebContext tfsWebContext, string featureId);
   }
}
