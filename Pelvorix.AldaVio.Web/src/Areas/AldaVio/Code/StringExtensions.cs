using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public static class StringExtensions
    {
        /// <summary>
        /// The numbers between the separators, without empty parts: "3,,5" gives 3 and 5. A part
        /// that is not a number throws.
        /// </summary>
        public static List<int> SplitNonEmptyIntValues(this string value, char separator)
        {
            return value.SplitNonEmpty(separator).Select(int.Parse).ToList();
        }
    }
}
