using System;

namespace Pelvorix.AldaVio.Core.ProductManagement.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Ordinal comparison that ignores case; two nulls are equal, null and a text are not.
        /// </summary>
        public static bool EqualToIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
