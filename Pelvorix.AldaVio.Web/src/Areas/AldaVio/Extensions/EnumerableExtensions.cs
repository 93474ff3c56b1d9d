using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True when the sequence has at least one element. A null sequence throws, as with Any().
        /// </summary>
        public static bool NotEmpty<T>(this IEnumerable<T> items)
        {
            return items.Any();
        }
    }
}
