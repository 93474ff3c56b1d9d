/*
 * Checks, stores and reports product feature licenses. A licence key string is decrypted, checked
 * against the embedded public key, deserialized, and written feature by feature into the injected
 * registry. Reads go through a per-service FeatureLicenseCache, which WriteLicense empties after
 * every save. Validation fills the shared Messages dictionary, keyed by feature id, with expiry or
 * user-limit text for the UI. For commercial licences it also hands user counting to a
 * UserCountManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Castle.Core;
using Microsoft.TeamFoundation.Core.WebApi;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.Licensing.Authentication;
using Pelvorix.Licensing.Decrypt;
using Pelvorix.Licensing.AldaVio4;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Licensing.Compatibility;
using Pelvorix.AldaVio.Domain.Tfs;
using LicenseRegistry = Pelvorix.AldaVio.Domain.Services.Licensing.Compatibility.LicenseRegistry;
using ILicense = Pelvorix.Licensing.ILicense;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    [Singleton]
    public class LicensingService : ILicensingService
    {
        /// <summary>
        /// Persistent store for the holder name, per-feature licences and per-feature user lists;
        /// every read and write in this class goes through it.
        /// </summary>
        private readonly ILicenseRegistry licenseRegistry;
        private readonly IContextProvider contextProvider;

        /// <summary>
        /// Holds the latest validation message per feature id. Validate resets a feature's entry to
        /// empty before checking, so a stale warning does not outlive a passing check.
        /// </summary>
        private readonly Dictionary<string, string> messages = new Dictionary<string, string>();
        private readonly UserCountManager userCountManager = new UserCountManager();
        /// <summary>
        /// Caches feature licences read from the registry. It has to be cleared after writes, or
        /// later reads could return the licences as they were before the save.
        /// </summary>
        private readonly FeatureLicenseCache licenseCache = new FeatureLicenseCache();

        public LicensingService(ILicenseRegistry licenseRegistry, IContextProvider contextProvider)
        {
            this.licenseRegistry = licenseRegistry;
            this.contextProvider = contextProvider;
        }

        public Dictionary<string, string> Messages
        {
            get { return messages; }
        }

        public string Version
        {
            get { return TurtleVersion.CurrentVersion().ToString(); }
        }

        public string GetHolderName()
        {
            return licenseRegistry.ReadHolderName();
        }

        public DateTime? GetExpiryDate(string featureId)
        {
            FeatureLicense featureLicense = LoadFeatureLicense(featureId);
            return featureLicense?.ExpiryDate;
        }

        public bool Validate(string featureId)
        {
            // Builds the session from the current web request's project and team, with an empty
            // user, so this overload never stamps a named user into the feature's user list.
            TfsSessionContext currentSessionContext = new TfsSessionContext
            {
                Project = contextProvider.WebContext.Project.Name,
                Team = contextProvider.WebContext.TfsRequestContext.GetRequestTeamOrDefault().Name,
                User = string.Empty
            };

            return Validate(featureId, currentSessionContext);
        }

        public bool Validate(string featureId, ISessionContext currentSessionContext)
        {
            // The reset happens before the null check, so a feature with no licence ends with an
            // empty message and a false result.
            Messages[featureId] = string.Empty;
            FeatureLicense featureLicense = LoadFeatureLicense(featureId);

            if (featureLicense == null)
            {
                return false;
            }

            if (featureLicense.LicenseType == LicenseType.Commercial)
            {
                return ValidateCommercialLicense(featureLicense, currentSessionContext);
            }

            // Trial and Beta licences share one rule: they only have to be unexpired, with no user
            // counting.
            if (featureLicense.LicenseType == LicenseType.Trial || featureLicense.LicenseType == LicenseType.Beta)
            {
                return ValidateTrialLicense(featureLicense);
            }

            return false;
        }

        public IEnumerable<string> GetFeaturesAvailableForTrial()
        {
            // A feature counts as open for trial only while no licence of any type is stored for
            // it. The filter is lazy, so the registry or cache is read each time the result is
            // enumerated.
            return FeatureConstants.Features.Where(f => LoadFeatureLicense(f) == null);
        }

        public IEnumerable<string> GetFeaturesWithCommercialLicenses()
        {
            return FeatureConstants.Features.Where(HasCommercialLicense);
        }

        public void Clear()
        {
            licenseRegistry.ClearAll();
        }

        public List<string> SaveLicense(string data)
        {
            var errors = new List<string>();
            try
            {
                ILicense license = Load(data);
                SaveLicense(license, errors);

                // The old-format registry entry is removed only once the new licence has parsed
                // and been handled without an exception; per-feature rejections added to errors do
                // not stop it.
                ClearOldLicense();
            }
            catch (Exception ex)
            {
                errors.Add(ex.Message);
            }

            return errors;
        }

        public void SaveLicense(ILicense license, List<string> errors)
        {
            // Only ProductLicense instances can be written; any other ILicense is rejected with an
            // error message and nothing is stored.
            var pd = license as ProductLicense;
            if (pd == null)
            {
                errors.Add("AldaVio 3 licenses are not supported at the moment.");
                return;
            }

            WriteLicense(pd, errors);
        }

        public int GetHighestNumberOfUsers()
        {
            IEnumerable<string> featuresWithCommercialLicenses = GetFeaturesWithCommercialLicenses();

            // Starts at 0, so with no commercial features the result is 0. For example, commercial
            // features allowing 5 and 12 users give 12.
            int users = 0;
            foreach (string featureId in featuresWithCommercialLicenses)
            {
                FeatureLicense featureLicense = LoadFeatureLicense(featureId);
                users = featureLicense.Users < users ? users : featureLicense.Users;
            }

            return users;
        }

        public bool IsTrialLicense(string featureId)
        {
            FeatureLicense featureLicense = LoadFeatureLicense(featureId);
            if (featureLicense == null)
            {
                return false;
            }

            return featureLicense.LicenseType == LicenseType.Trial || featureLicense.LicenseType == LicenseType.Beta;
        }

        public void TakeOverLicense(string featureId, string currentUser, string newUser)
        {
            userCountManager.TakeOverUserLicense(licenseRegistry, featureId, currentUser, newUser);
        }

        public bool IsValidComercialLicense(string featureId)
        {
            // Validate runs first and uses the current web request's session, so this call also
            // updates Messages and needs a web context.
            return this.Validate(featureId) && !this.IsTrialLicense(featureId);
        }

        // helperMethods

        private void ClearOldLicense()
        {
            // This local shadows the licenseRegistry field and targets the compatibility registry
            // built from the context provider, not the injected one.
            Compatibility.LicenseRegistry licenseRegistry = new Compatibility.LicenseRegistry(this.contextProvider);
            if (!string.IsNullOrEmpty(licenseRegistry.Read()))
            {
                licenseRegistry.Delete();
            }
        }

        private bool HasCommercialLicense(string featureId)
        {
            FeatureLicense featureLicense = LoadFeatureLicense(featureId);
            if (featureLicense == null)
            {
                return false;
            }

            return featureLicense.LicenseType == LicenseType.Commercial;
        }

        private static ILicense Load(string data)
        {
            try
            {
                // Any failure in authenticating, decrypting or deserializing is replaced by a
                // single MalformedLicenseException with a resource message, and the original
                // exception is dropped.
                var authenticator = new Authenticator(Resources.PublicKey);
                var decryptor = new Decryptor(authenticator);
                XmlDocument doc = decryptor.Decrypt(data);

                var serializer = new Serializer();
                return serializer.Deserialize(doc.OuterXml);
            }
            catch (Exception)
            {
                throw new MalformedLicenseException(Resources.MalFormedOrInvalidLicenseKey);
            }
        }

        private FeatureLicense LoadFeatureLicense(string featureId)
        {
            // Passes the current time to the cache together with the registry, so the cache can
            // decide whether its stored entry still applies.
            return licenseCache.LoadFeatureLicense(licenseRegistry, featureId, DateTime.Now);
        }

        private void WriteLicense(ProductLicense productLicense, List<string> errors)
        {
            // The holder name is written before any feature, so it is updated even if every
            // feature is then rejected.
            licenseRegistry.WriteHolderName(productLicense.HolderName);

            foreach (FeatureLicense featureLicense in productLicense.Features)
            {
                // The rules below apply only when a licence for the same feature is already
                // stored; a feature with no stored licence is always written.
                FeatureLicense existingFeatureLicense = LoadFeatureLicense(featureLicense.Id);
                if (existingFeatureLicense != null)
                {
                    // A stored licence of any type may not be replaced by a Trial one. The feature
                    // is skipped and an error is recorded, and the loop continues with the other
                    // features.
                    if (featureLicense.LicenseType == LicenseType.Trial)
                    {
                        errors.Add(string.Format(Resources.LicenseUpdateWithTrial, FeatureConstants.GetFeatureName(featureLicense.Id)));
                        continue;
                    }

                    // The feature with this fixed id cannot be installed over a stored licence
                    // that is commercial or whose id is a bundle id.
                    if (featureLicense.Id == "{7E51E210-6714-490E-B938-E892F849C735}" &&
                        (existingFeatureLicense.LicenseType == LicenseType.Commercial ||
                         FeatureConstants.IsBundle(existingFeatureLicense.Id)))
                    {
                        errors.Add(string.Format(Resources.CannotInstallCommunityEditionLicense, FeatureConstants.GetFeatureName(featureLicense.Id)));
                        continue;
                    }
                }

                licenseRegistry.WriteFeatureLicense(featureLicense);
            }

            // Cleared after the loop, because the LoadFeatureLicense calls inside it may have
            // cached the licences as they were before the save.
            licenseCache.Clear();
        }

        private bool ValidateCommercialLicense(FeatureLicense featureLicense, ISessionContext currentSessionContext)
        {
            // Already expired: the message is built with 0 days, which selects the "expired"
            // wording, and validation fails.
            if (featureLicense.ExpiryDate <= DateTime.Now)
            {
                Messages[featureLicense.Id] = BuildLicenseSetToExpireMessage(featureLicense, 0);
                return false;
            }

            if (!userCountManager.Validate(licenseRegistry, featureLicense, currentSessionContext.User))
            {
                Messages[featureLicense.Id] = string.Format(Resources.NumberOfUsersExceeded, FeatureConstants.GetFeatureName(featureLicense.Id));
            }

            // Whole calendar days between today and the expiry date, ignoring time of day. For
            // example, expiry on the 20th checked on the 10th gives 10. This message replaces any
            // user-limit message set above.
            double daysUntilExpiry = (featureLicense.ExpiryDate.Value.Date - DateTime.Now.Date).TotalDays;
            if (daysUntilExpiry <= 30)
            {
                Messages[featureLicense.Id] = BuildLicenseSetToExpireMessage(featureLicense, (int) daysUntilExpiry);
            }

            return true;
        }

        private static string BuildLicenseSetToExpireMessage(FeatureLicense featureLicense, int daysUntilExpiry)
        {
            string aboutLink = Resources.AboutPageLink;
            // A day count of 0 or less picks the "expired" wording. A licence expiring later today
            // therefore gets the expired text, even though ValidateCommercialLicense still returns
            // true.
            if (daysUntilExpiry <= 0)
            {
                return string.Format(FeatureConstants.IsBundle(featureLicense.Id) ? Resources.LicenseForBundleExpired : Resources.LicenseForAddonExpired, FeatureConstants.GetFeatureName(featureLicense.Id), aboutLink);
            }
            return string.Format(FeatureConstants.IsBundle(featureLicense.Id) ? Resources.LicenseForBundleExpiresInDays : Resources.LicenseForAddonExpiresInDays, FeatureConstants.GetFeatureName(featureLicense.Id), daysUntilExpiry, aboutLink);
        }

        private bool ValidateTrialLicense(FeatureLicense featureLicense)
        {
            // Compares against the full current time, so a trial stops working at the exact expiry
            // moment, not at the end of that day.
            if (featureLicense.ExpiryDate <= DateTime.Now)
            {
                Messages[featureLicense.Id] = string.Format(Resources.LicenseForTrialExpired, FeatureConstants.GetFeatureName(featureLicense.Id));
                return false;
            }
            return true;
        }
    }
}
