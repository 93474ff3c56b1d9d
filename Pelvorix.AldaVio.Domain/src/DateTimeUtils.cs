/*
 * Date helpers used as extension methods: stepping to the next weekday, comparing against the
 * local clock, and finding a day's last tick.
 */
using System;

namespace Pelvorix.AldaVio.Domain
{
    public static class DateTimeUtils
    {
        public static DateTime DefaultDateTime = new DateTime(1900, 1, 1);

        public static DateTime NextWeekDay(this DateTime date)
        {
            switch (date.DayOfWeek)
            {
                // Friday and Saturday both land on Monday; Sunday falls to the default case and
                // gives Monday too.
                case DayOfWeek.Friday:
                    return date.AddDays(3);
                case DayOfWeek.Saturday:
                    return date.AddDays(2);
                default:
                    return date.AddDays(1);
            }
        }

        public static bool IsTomorrowOrLater(this DateTime date)
        {
            // Compares calendar days only, so any time from midnight tomorrow onward counts.
            return date.Date >= DateTime.Now.Date.AddDays(1);
        }

        public static bool IsFuture(this DateTime date)
        {
            return date >= DateTime.Now;
        }

        /// <summary>
        /// The last moment of the day.
        /// </summary>
        public static DateTime EndOfDay(this DateTime date)
        {
            // Example: any time on a day gives 23:59:59.9999999 on that same day, which is
            // midnight of the next day minus one tick.
            return date.Date.AddDays(1).AddTicks(-1);
        }
    }
}
