/*
 * Builds the view models for the about and licensing page from the license registry and the
 * licensing service. GetAboutViewModel puts together the holder text, a licence card for each
 * known feature and the licence warnings. Each feature card is either an unlicensed card with a
 * trial button, or a licensed card that is then finished as a commercial or a trial licence.
 * Warning messages come from calling licensingService.Validate for a feature and then reading that
 * feature's entry in licensingService.Messages, so Validate must run before the read.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.About
{
    public class AboutPresenter : IAboutPresenter
    {
        private readonly ILicensingPresenter licensingPresenter;
        private readonly ILicenseRegistry licenseRegistry;
        private readonly ILicensingService licensingService;

        public AboutPresenter(ILicensingService licensingService, ILicensingPresenter licensingPresenter, ILicenseRegistry licenseRegistry)
        {
            this.licensingService = licensingService;
            this.licensingPresenter = licensingPresenter;
            this.licenseRegistry = licenseRegistry;
        }

        public AboutViewModel GetAboutViewModel(TfsWebContext tfsWebContext)
        {
            // When the holder name is null or empty, the page shows the unregistered text.
            // Otherwise the name is put into the LicensedTo format string.
            var holderName = licenseRegistry.ReadHolderName();

            return new AboutViewModel
            {
                PoweredBy = Resources.PoweredBy,
                Version = licensingService.Version,
                LicensedTo = string.IsNullOrEmpty(holderName) ? Resources.UnregisteredLicense : string.Format(Resources.LicensedTo, holderName),
                HolderName = holderName,
                FeatureLicenses = GetFeatureLicenses(licenseRegistry),
                FeaturesAvailableForTrial = licensingService.GetFeaturesAvailableForTrial().ToList(),
                LicensingViewModel = licensingPresenter.GetLicensingViewModel(string.Empty),
                LicenseMessages = GetLicenseMessages().ToList()
            };
        }

        /// <summary>
        /// Returns null when the service has no entry for the feature or the entry is empty.
        /// Checking ContainsKey first means the indexer is only used for features that have an
        /// entry. A message that is found comes back hidden, with fixed warning styling.
        /// </summary>
        public LicenseMessageViewModel GetLicenseMessageViewModel(string featureId)
        {
            if (!licensingService.Messages.ContainsKey(featureId) || string.IsNullOrEmpty(licensingService.Messages[featureId]))
                return null;

            return new LicenseMessageViewModel
            {
                Message = licensingService.Messages[featureId],
                MessageType = "warning",
                MessageIcon = "ui-icon-alert",
                Visibility = "hidden"
            };
        }

        public List<FeatureLicenseViewModel> GetFeatureLicenses(TfsWebContext tfsWebContext)
        {
            return GetFeatureLicenses(licenseRegistry);
        }

        /// <summary>
        /// The licence stored under the fixed id is read once and passed to every feature card as
        /// enterpriseLicense. Cards follow the order of FeatureConstants.Features, one card per
        /// entry.
        /// </summary>
        private static List<FeatureLicenseViewModel> GetFeatureLicenses(ILicenseRegistry licenseRegistry)
        {
            var enterpriseLicense = licenseRegistry.ReadFeatureLicense("{73DC30CE-7694-4420-BE7E-3CADA6E5B194}");
            return FeatureConstants.Features
                .Select(feature => GetFeatureLicenseViewModel(licenseRegistry, feature, enterpriseLicense))
                .ToList();
        }

        /// <summary>
        /// This is a lazy iterator, so its Validate calls only run when the result is enumerated,
        /// as the ToList in GetAboutViewModel does.
        /// </summary>
        private IEnumerable<LicenseMessageViewModel> GetLicenseMessages()
        {
            foreach (var bundle in FeatureConstants.Bundles)
            {
                var license = licenseRegistry.ReadFeatureLicense(bundle);
                if (license == null)
                    continue;

                // The first bundle that has a licence decides the result. At most its own message
                // is returned, and the yield break below skips the feature loop. Per-feature
                // messages appear only when no bundle in FeatureConstants.Bundles has a licence.
                var featureLicenseMessageViewModel = GetFeatureLicenseMessageViewModel(bundle);
                if (featureLicenseMessageViewModel != null)
                    yield return featureLicenseMessageViewModel;
                yield break;
            }

            foreach (var feature in FeatureConstants.Features)
            {
                var licenseMessageViewModel = GetFeatureLicenseMessageViewModel(feature);
                if (licenseMessageViewModel != null)
                    yield return licenseMessageViewModel;
            }
        }

        private static FeatureLicenseViewModel GetFeatureLicenseViewModel(ILicenseRegistry licenseRegistry, string feature, Pelvorix.Licensing.AldaVio4.FeatureLicense enterpriseLicense)
        {
            var license = licenseRegistry.ReadFeatureLicense(feature);
            if (license == null)
                return CreateUnlicensedFeatureViewModel(licenseRegistry, feature);

            return CreateLicensedFeatureViewModel(licenseRegistry, feature, license, enterpriseLicense);
        }

        /// <summary>
        /// FeatureId is kept exactly as passed, while the licensed path upper-cases it. The card
        /// gets the request-trial button that links to the try URL.
        /// </summary>
        private static FeatureLicenseViewModel CreateUnlicensedFeatureViewModel(ILicenseRegistry licenseRegistry, string feature)
        {
            var vm = new FeatureLicenseViewModel
            {
                FeatureId = feature,
                FeatureName = FeatureConstants.GetFeatureName(feature),
                Connections = licenseRegistry.ReadUsers(feature).ToSerializableDictionary()
            };
            vm.InitializeButton(Resources.RequestTrial, "trial", "try", "bgorange", Resources.TryItUrl);
            return vm;
        }

        private static void InitializeCommercialFeatureLicenseViewModel(FeatureLicenseViewModel featureLicenseViewModel, Pelvorix.Licensing.AldaVio4.FeatureLicense license, Pelvorix.Licensing.AldaVio4.FeatureLicense enterpriseLicense)
        {
            // The add-users button appears only for a licence that has not yet expired and has a
            // positive user count. A count of 0 shows as unlimited, so it gets no button. A null
            // ExpiryDate compared with Now gives false, so it also gets no button.
            featureLicenseViewModel.LicenseType = GetCommercialLicenseType(license, enterpriseLicense);

            // Bundle and BundleUsers are filled only when a licence exists under the fixed id.
            // Otherwise they keep their default values.
            if (enterpriseLicense != null)
            {
                featureLicenseViewModel.Bundle = enterpriseLicense.Id.ToUpperInvariant();
                featureLicenseViewModel.BundleUsers = enterpriseLicense.Users;
            }

            if (license.ExpiryDate > System.DateTime.Now && license.Users > 0)
                featureLicenseViewModel.InitializeButton(Resources.AddUsers, "addusers", "addUsers", "bggreen");
        }

        /// <summary>
        /// Marks the card as a trial and adds the buy-now button that links to the buy URL.
        /// </summary>
        private static void InitializeTrialFeatureLicenseViewModel(FeatureLicenseViewModel featureLicenseViewModel)
        {
            featureLicenseViewModel.LicenseType = Resources.TrialFooter;
            featureLicenseViewModel.IsTrial = true;
            featureLicenseViewModel.InitializeButton(Resources.BuyNow, "purchase", "buy", "bgblue", Resources.BuyItUrl);
        }

        private static string GetCommercialLicenseType(Pelvorix.Licensing.AldaVio4.FeatureLicense license, Pelvorix.Licensing.AldaVio4.FeatureLicense enterpriseLicense)
        {
            // The fixed-id check runs first, so a licence with this id is labelled community
            // edition even when an enterprise licence also exists.
            if (license.Id == "{7E51E210-6714-490E-B938-E892F849C735}")
                return Resources.CommunityEdition;

            if (enterpriseLicense != null)
                return Resources.Enterprise;

            return Resources.CommercialFooter;
        }

        /// <summary>
        /// Any licence type other than Commercial gets the trial finishing step below.
        /// </summary>
        private static FeatureLicenseViewModel CreateLicensedFeatureViewModel(ILicenseRegistry licenseRegistry, string feature, Pelvorix.Licensing.AldaVio4.FeatureLicense license, Pelvorix.Licensing.AldaVio4.FeatureLicense enterpriseLicense)
        {
            // A null ExpiryDate becomes DateTime.MinValue through GetValueOrDefault. ExpiresOn
            // shows the day before the expiry date, so an expiry on the 10th shows the 9th. Users
            // is the text "unlimited" for 0; otherwise it is the count in invariant digits, such
            // as "25".
            var featureLicenseViewModel = new FeatureLicenseViewModel
            {
                FeatureId = feature.ToUpperInvariant(),
                FeatureName = FeatureConstants.GetFeatureName(feature),
                CreationDate = license.CreationDate.ToString("yyyy-MM-dd"),
                ExpiryDate = license.ExpiryDate.GetValueOrDefault().ToString("yyyy-MM-dd"),
                ExpiresOn = license.ExpiryDate.GetValueOrDefault().Date.AddDays(-1).ToLongDateString(),
                ShowExpiryDate = true,
                HasLicense = true,
                AllowedUsers = license.Users,
                Users = license.Users == 0 ? Resources.Unlimited : license.Users.ToString(CultureInfo.InvariantCulture),
                UserCount = license.Users,
                Connections = licenseRegistry.ReadUsers(feature).ToSerializableDictionary()
            };

            if (license.LicenseType == Pelvorix.Licensing.AldaVio4.LicenseType.Commercial)
                InitializeCommercialFeatureLicenseViewModel(featureLicenseViewModel, license, enterpriseLicense);
            else
                InitializeTrialFeatureLicenseViewModel(featureLicenseViewModel);

            return featureLicenseViewModel;
        }

        private LicenseMessageViewModel GetFeatureLicenseMessageViewModel(string feature)
        {
            // Validate runs first so that Messages holds a current entry for this feature before
            // it is read. An empty or null entry gives no message.
            licensingService.Validate(feature);
            var message = licensingService.Messages[feature];

            if (string.IsNullOrEmpty(message))
                return null;

            return LicenseMessageViewModel.Warning(licensingService.Messages[feature]);
        }
    }
}
