using System;
using Pelvorix.AldaVio.Domain.Services.Installation;
using Pelvorix.AldaVio.Web.Classes.License;

namespace Pelvorix.AldaVio.Web.Classes
{
    /// <summary>
    /// The older version's licence check. The licence file of the installation must be signed for
    /// the product, must not have expired and must allow the user among the week's active users;
    /// without such a licence nothing is licensed.
    /// </summary>
    public class Licensing
    {
        private const string LicenseFileName = "AldaVio.lic";

        private readonly ILicenseReader licenseReader = new LicenseFileReader(AldaVioInstallation.FindApplicationDirectory(LicenseFileName));

        public Pelvorix.Licensing.AldaVio.License License { get; private set; }

        public string Version => typeof(Licensing).Assembly.GetName().Version.ToString();

        /// <summary>
        /// Why the last validation failed; empty when it passed.
        /// </summary>
        public string Message { get; private set; }

        public DateTime? GetExpiryDate()
        {
            return License == null ? null : License.ExpiryDate;
        }

        public bool Validate(string authorizedUser)
        {
            License = licenseReader.Read();
            Message = string.Empty;
            if (License == null)
                Message = Domain.Properties.Resources.UnregisteredLicense;
            else if (License.ExpiryDate.HasValue && License.ExpiryDate.Value.Date < DateTime.Today)
                Message = Domain.Properties.Resources.LicenseForTrialExpired;
            else if (!new UserCountManager().Validate(License.Users, authorizedUser))
                Message = Domain.Properties.Resources.NumberOfUsersExceeded;
            return Message.Length == 0;
        }
    }
}
