using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain
{
    public static class StringSplitExtensions
    {
        /// <summary>
        /// The parts between the separators, without empty ones; null text gives no part.
        /// </summary>
        public static IEnumerable<string> SplitNonEmpty(this string value, char separator)
        {
            if (value == null) return new string[0];
            return value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
