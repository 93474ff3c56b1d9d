/*
 * Enforces a per-feature limit on distinct users, using a user list kept in the licence registry.
 * Each validation drops users inactive for more than RetentionDays, stamps the current user with
 * the effective date, and throws once the list exceeds the licence's user count. The registry is
 * written back only when the list actually changed. The instance methods use today's date and
 * delegate to static overloads that take the date explicitly.
 */
using System;
using Pelvorix.Licensing.AldaVio4;
using Pelvorix.AldaVio.Domain.Core.Licensing;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Extensions;
using Pelvorix.AldaVio.Domain.Properties;
using Userlist = Pelvorix.AldaVio.Domain.Core.Licensing.UserAccessCollection;

namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    public class UserCountManager : IUserCountManager
    {
        private const int RetentionDays = 30;

        public bool Validate(ILicenseRegistry licenseRegistry, FeatureLicense featureLicense, string currentUser)
        {
            DateTime effectiveDate = DateTime.Today;

            return Validate(licenseRegistry, featureLicense, currentUser, effectiveDate);
        }

        public void TakeOverUserLicense(ILicenseRegistry licenseRegistry, string featureId, string currentUser, string newUser)
        {
            DateTime effectiveDate = DateTime.Today;

            TakeOverUserLicense(licenseRegistry, featureId, currentUser, newUser, effectiveDate);
        }

        public static bool Validate(ILicenseRegistry licenseRegistry, FeatureLicense featureLicense, string currentUser, DateTime effectiveDate)
        {
            // The date is truncated, so all stamps and retention comparisons work in whole days.
            effectiveDate = effectiveDate.Date;
            // A user count of 0 or less means no limit: the method returns true without reading or
            // writing the user list.
            if (featureLicense.Users <= 0)
            {
                return true;
            }

            Userlist userList = licenseRegistry.ReadUsers(featureLicense.Id);

            // Cleanup ...
            bool updateRequired = userList.Remove((user, lastAccess) => UsersThatHaventBeenActiveForOverAMonth(lastAccess, effectiveDate));

            // Should 'currentUser' be populated...
            bool currentUserAlreadyAdded = true;
            if (currentUser.IsNotEmpty())
            {
                // Taken before Add, so it shows whether this call adds a new stamp for the user
                // that has to be persisted.
                currentUserAlreadyAdded = userList.AlreadyStampedAsOfEffectiveDate(currentUser, effectiveDate);
                userList.Add(currentUser, effectiveDate);

                // Checked after adding the current user. With a limit of 5 and five other active
                // users, a sixth user makes the count 6 and throws. In that case nothing is
                // written, so the cleanup above is not saved either.
                if (userList.Count > featureLicense.Users)
                {
                    throw new NumberOfUsersExceededException(string.Format(Resources.NumberOfUsersExceeded, FeatureConstants.GetFeatureName(featureLicense.Id)));
                }
            }

            // Skipping the write when nothing changed avoids a registry write on every repeat
            // access by a user already stamped today.
            if (updateRequired || !currentUserAlreadyAdded)
            {
                licenseRegistry.WriteUsers(featureLicense.Id, userList);
            }

            return true;
        }

        public static void TakeOverUserLicense(ILicenseRegistry licenseRegistry, string featureId, string currentUser, string newUser, DateTime effectiveDate)
        {
            Userlist userList = licenseRegistry.ReadUsers(featureId);

            // The handover is stamped with the given date and always written back. It does no
            // limit check, so the list size stays the same only if currentUser was in it.
            userList.Remove(currentUser);
            userList.Add(newUser, effectiveDate);

            licenseRegistry.WriteUsers(featureId, userList);
        }

        // helpers methods
        private static bool UsersThatHaventBeenActiveForOverAMonth(DateTime value, DateTime today)
        {
            // Retention is strict: a last access exactly 30 days before the effective date is
            // kept, and one 31 days before is removed.
            double daysSinceLastActivity = (today - value).TotalDays;
            return daysSinceLastActivity > RetentionDays;
        }
    }
}
