/*
 * Checks a user against a feature license and hands a user's license over to another user. The
 * registry is passed in on each call.
 */
using Pelvorix.Licensing.AldaVio4;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    public interface IUserCountManager
    {
        bool Validate(ILicenseRegistry regisitry, FeatureLicense featureLicense, string currentUser);

        void TakeOverUserLicense(ILicenseRegistry regisitry, string featureId, string currentUser, string newUser);
    }
}
