using System;

namespace Pelvorix.AldaVio.Core
{
    /// <summary>
    /// A span of days off, from Start to End, both included.
    /// </summary>
    public class DateRange
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }
    }
}
