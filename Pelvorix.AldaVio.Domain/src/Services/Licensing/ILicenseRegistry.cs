/*
 * Persists licensing data per feature id: the feature license and the users who have access to it.
 * The holder name is written and read without a feature id, so one name serves all features.
 * ClearAll removes the stored data.
 */
using Pelvorix.Licensing.AldaVio4;
using Pelvorix.AldaVio.Domain.Core.Licensing;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    public interface ILicenseRegistry
    {
        FeatureLicense ReadFeatureLicense(string featureId);

        void WriteFeatureLicense(FeatureLicense featureLicense);

        void WriteHolderName(string holderName);

        string ReadHolderName();

        UserAccessCollection ReadUsers(string featureId);

        void WriteUsers(string featureId, UserAccessCollection users);

        void ClearAll();
    }
}
