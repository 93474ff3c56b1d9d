using System;
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Tfs;
using Pelvorix.AldaVio.Tests.Support;
using Pelvorix.Licensing.AldaVio4;
using Xunit;
using FeatureConstants = Pelvorix.AldaVio.Domain.Services.Licensing.FeatureConstants;

namespace Pelvorix.AldaVio.Tests.Domain
{
    /// <summary>
    /// Licences are written into the stand-in's registry by the tests themselves; the seed holds
    /// none.
    /// </summary>
    public class LicensingTests
    {
        /// <summary>
        /// Builds one feature licence. The expiry counts from now, so a negative day count is
        /// already past. Users defaults to 0, and the feature defaults to the product backlog.
        /// </summary>
        private static FeatureLicense License(LicenseType type, int expiresInDays, int users = 0, string feature = FeatureConstants.ProductBacklog)
        {
            // CreationDate is today at midnight, but ExpiryDate keeps the current time of day.
            // Checks on the expiry must compare whole dates.
            return new FeatureLicense { Id = feature, LicenseType = type, CreationDate = DateTime.Today, ExpiryDate = DateTime.Now.AddDays(expiresInDays), Users = users };
        }

        private static TfsSessionContext Session(string user) => new TfsSessionContext { Project = "Phoenix", Team = "Phoenix Team", User = user };

        [Fact]
        public void WithoutALicenceEveryFeatureIsRefused()
        {
            using (var domain = new DomainContainer())
            {
                var licensing = domain.Resolve<ILicensingService>();
                // With the registry holding no licence, the overload without a session must refuse
                // every feature listed in Features.
                Assert.All(FeatureConstants.Features, feature => Assert.False(licensing.Validate(feature)));
            }
        }

        [Fact]
        public void CommercialLicencesExpireAndWarnWithinThirtyDays()
        {
            using (var domain = new DomainContainer())
            {
                var registry = domain.Resolve<ILicenseRegistry>();
                // 200 days out is beyond the thirty-day warning window, so this licence validates
                // with an empty message.
                registry.WriteFeatureLicense(License(LicenseType.Commercial, 200));
                // 10 days out still validates, but falls inside the window and must leave a
                // non-empty warning.
                registry.WriteFeatureLicense(License(LicenseType.Commercial, 10, feature: FeatureConstants.SprintBacklog));
                // One day in the past is expired, so Validate returns false rather than throwing.
                registry.WriteFeatureLicense(License(LicenseType.Commercial, -1, feature: FeatureConstants.Dashboard));
                // The test reads Messages on the concrete LicensingService, hence the cast.
                var licensing = (LicensingService)domain.Resolve<ILicensingService>();

                Assert.True(licensing.Validate(FeatureConstants.ProductBacklog, Session("alice")));
                Assert.Equal(string.Empty, licensing.Messages[FeatureConstants.ProductBacklog]);
                Assert.True(licensing.Validate(FeatureConstants.SprintBacklog, Session("alice")));
                Assert.NotEqual(string.Empty, licensing.Messages[FeatureConstants.SprintBacklog]);
                Assert.False(licensing.Validate(FeatureConstants.Dashboard, Session("alice")));
            }
        }

        [Fact]
        public void SeatsAreCountedPerUserAndFreedAfterThirtyDays()
        {
            using (var domain = new DomainContainer())
            {
                var registry = domain.Resolve<ILicenseRegistry>();
                // A single seat, so a second distinct user overflows it.
                var license = License(LicenseType.Commercial, 200, users: 1);
                registry.WriteFeatureLicense(license);
                var licensing = domain.Resolve<ILicensingService>();

                Assert.True(licensing.Validate(FeatureConstants.ProductBacklog, Session("alice")));
                // The same user validating again takes no further seat.
                Assert.True(licensing.Validate(FeatureConstants.ProductBacklog, Session("alice")));
                // Going over the seat count throws rather than returning false.
                Assert.Throws<NumberOfUsersExceededException>(() => licensing.Validate(FeatureConstants.ProductBacklog, Session("bob")));
                // Checked 31 days ahead, alice's seat has lapsed past thirty days and bob gets it.
                Assert.True(UserCountManager.Validate(registry, license, "bob", DateTime.Today.AddDays(31)));
            }
        }

        [Fact]
        public void TrialAndBetaLicencesExpireAndATrialNeverReplacesALicence()
        {
            using (var domain = new DomainContainer())
            {
                var registry = domain.Resolve<ILicenseRegistry>();
                registry.WriteFeatureLicense(License(LicenseType.Trial, 5));
                registry.WriteFeatureLicense(License(LicenseType.Beta, -1, feature: FeatureConstants.SprintBacklog));
                var licensing = (LicensingService)domain.Resolve<ILicensingService>();

                Assert.True(licensing.Validate(FeatureConstants.ProductBacklog, Session("alice")));
                // A valid trial is still reported as a trial.
                Assert.True(licensing.IsTrialLicense(FeatureConstants.ProductBacklog));
                // An expired beta is refused just as an expired commercial licence is.
                Assert.False(licensing.Validate(FeatureConstants.SprintBacklog, Session("alice")));

                var errors = new List<string>();
                // The new key carries only a trial, for a feature that already holds a licence.
                // That is one error, and the stored licence is kept.
                licensing.SaveLicense(new ProductLicense { HolderName = "Holder", Features = new List<FeatureLicense> { License(LicenseType.Trial, 60) } }, errors);
                Assert.Single(errors);
                // Whole dates are compared because ExpiryDate has a time part. Now plus 5 days,
                // truncated, less today gives 5, so the 60-day trial was not written.
                Assert.Equal(5, (registry.ReadFeatureLicense(FeatureConstants.ProductBacklog).ExpiryDate.Value.Date - DateTime.Today).TotalDays);
            }
        }

        [Fact]
        public void AKeyNotSignedWithTheProductKeyIsRefusedAsMalformed()
        {
            using (var domain = new DomainContainer())
            {
                // A freshly created Authenticator signs with its own new key, not the product's.
                // The signature is well formed but from the wrong key.
                var signer = new Pelvorix.Licensing.Authentication.Authenticator();
                var document = new System.Xml.XmlDocument();
                document.LoadXml("<productLicense><holderName>Holder</holderName><features /></productLicense>");
                signer.Sign(document);

                // A licence key is the Base64 of the signed XML's ASCII bytes.
                var errors = domain.Resolve<ILicensingService>().SaveLicense(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(document.OuterXml)));

                // The only error is the malformed-or-invalid message, and nothing is stored, so
                // the feature stays refused.
                Assert.Equal(new[] { Resources.MalFormedOrInvalidLicenseKey }, errors);
                Assert.False(domain.Resolve<ILicensingService>().Validate(FeatureConstants.ProductBacklog));
            }
        }
    }
}
