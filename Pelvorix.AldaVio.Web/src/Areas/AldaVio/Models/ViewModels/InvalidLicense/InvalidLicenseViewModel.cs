using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.About;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.InvalidLicense
{
    /// <summary>
    /// The page shown when a feature's licence has no seat left for the user: the feature's
    /// licence row, whose seats may be taken over, and the about page data.
    /// </summary>
    public class InvalidLicenseViewModel
    {
        public string CurrentFeatureId { get; set; }

        public LicensingViewModel LicensingViewModel { get; set; }

        public AboutViewModel AboutViewModel { get; set; }

        public FeatureLicenseViewModel CurrentFeatureLicenseViewModel { get; set; }
    }
}
