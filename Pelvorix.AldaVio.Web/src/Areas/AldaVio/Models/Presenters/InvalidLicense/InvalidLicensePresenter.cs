/*
 * Builds the view model for the page shown when a feature's licence is invalid. It combines the
 * licensing view model for that feature with the about view model's list of feature licences.
 * Every listed licence is marked as open to take-over, and the one for the requested feature is
 * picked out as the current licence.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.About;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.InvalidLicense;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.InvalidLicense
{
    public class InvalidLicensePresenter : IInvalidLicensePresenter
    {
        private readonly ILicensingPresenter licensingPresenter;
        private readonly IAboutPresenter aboutPresenter;

        public InvalidLicensePresenter(
            ILicensingPresenter licensingPresenter,
            IAboutPresenter aboutPresenter)
        {
            this.licensingPresenter = licensingPresenter;
            this.aboutPresenter = aboutPresenter;
        }

        public InvalidLicenseViewModel GetInvalidLicenseViewModel(TfsWebContext tfsWebContext, string featureId)
        {
            InvalidLicenseViewModel invalidLicenseViewModel = new InvalidLicenseViewModel
            {
                CurrentFeatureId = featureId,
                LicensingViewModel = licensingPresenter.GetLicensingViewModel(featureId),
                AboutViewModel = aboutPresenter.GetAboutViewModel(tfsWebContext)
            };

            // This runs after the about model is built and sets the flag on the list's own items,
            // so the current licence picked below also carries it.
            invalidLicenseViewModel.AboutViewModel.FeatureLicenses.ForEach(
                flvm => flvm.AllowTakeOver = true);

            // Single throws when no licence, or more than one, has this feature id.
            invalidLicenseViewModel.CurrentFeatureLicenseViewModel = invalidLicenseViewModel.AboutViewModel.FeatureLicenses
                .Single(f => f.FeatureId == featureId);

            return invalidLicenseViewModel;
        }
    }
}
