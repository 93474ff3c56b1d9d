using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
    /// <summary>
    /// Builds a page's licensing notice with the message that the last validation of the feature
    /// left, such as an expiry warning.
    /// </summary>
    public class LicensingPresenter : ILicensingPresenter
    {
        private readonly ILicensingService licensingService;

        public LicensingPresenter(ILicensingService licensingService)
        {
            this.licensingService = licensingService;
        }

        public LicensingViewModel GetLicensingViewModel(string featureId)
        {
            string message;
            licensingService.Messages.TryGetValue(featureId, out message);

            return new LicensingViewModel
            {
                FeatureId = featureId,
                Message = message
            };
        }
    }
}
