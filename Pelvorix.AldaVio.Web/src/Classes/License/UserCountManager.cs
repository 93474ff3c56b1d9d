/*
 * Tracks the users seen in the last seven days, using an access log read from and saved to
 * UserCountFile. Validate records the caller's date, then checks the count of recent users against
 * the licensed number.
 */
using Pelvorix.AldaVio.Domain.Services.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Classes.License
{
    public class UserCountManager
    {
        public bool Validate(int licensedUsers, string authorizedUser)
        {
            // A licensed count of zero or less means no limit. In that case nothing is logged and
            // the check always passes.
            if (licensedUsers <= 0)
                return true;

            // The user is logged before counting, so the caller is included in the count they are
            // checked against.
            LogActiveUser(authorizedUser);

            var userCount = CountActiveUsers();

            // For example, with 10 licensed users and 11 recent entries, including the caller, the
            // result is false.
            return userCount <= licensedUsers;
        }

        public IEnumerable<KeyValuePair<string, DateTime>> ListUsers()
        {
            var data = UserCountFile.Read();

            // Keeps entries dated on or after today minus seven days, which covers eight calendar
            // days including today. Older entries stay in the file but are not listed.
            return data.AccessLog.Where(kvp => kvp.Value >= DateTime.Now.Date.AddDays(-7.0));
        }
        private static int CountActiveUsers()
        {
            var data = UserCountFile.Read();

            return data.AccessLog.Values.Count(d => d >= DateTime.Now.Date.AddDays(-7.0));
        }

        private static void LogActiveUser(string authorizedUser)
        {
            var data = UserCountFile.Read();

            var accessLog = data.AccessLog;

            if (accessLog.ContainsKey(authorizedUser))
            {
                // Only the date is stored, so several visits on one day leave a single entry with
                // that day's date.
                accessLog[authorizedUser] = DateTime.Now.Date;
            }
            else
            {
                accessLog.Add(authorizedUser, DateTime.Now.Date);
            }

            data.Save();
        }
    }
}
