using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime JavascriptEpoch = new DateTime(1970, 1, 1);

        /// <summary>
        /// Milliseconds since 1 January 1970, the number a chart script turns into a date; the date
        /// is read as UTC whatever its kind.
        /// </summary>
        public static long ToJavascriptTicks(this DateTime date)
        {
            return (long)(date - JavascriptEpoch).TotalMilliseconds;
        }
    }
}
