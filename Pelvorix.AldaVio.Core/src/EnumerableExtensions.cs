using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True when the sequence holds no item.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> items)
        {
            return !items.Any();
        }
    }
}
