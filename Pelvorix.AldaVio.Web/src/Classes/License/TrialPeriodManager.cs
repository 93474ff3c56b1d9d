/*
 * Reports the trial expiry as seven days after the creation date in the trial period file, which
 * is read again on every access.
 */
using System;

namespace Pelvorix.AldaVio.Web.Classes.License
{
    public class TrialPeriodManager
    {
        const int TrialDays = 7;

        public DateTime ExpiryDate
        {
            get
            {
                return TrialPeriodFile.Read().CreatedDate.AddDays(TrialDays);
            }
        }

        public bool Validate()
        {
            return false;
        }
    }
}
