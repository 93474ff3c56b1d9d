using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Converts each item and skips the items whose conversion throws. The result is lazy.
        /// </summary>
        public static IEnumerable<TOut> TrySelect<TIn, TOut>(this IEnumerable<TIn> items, Func<TIn, TOut> convert)
        {
            foreach (var item in items)
            {
                TOut converted;
                try
                {
                    converted = convert(item);
                }
                catch (Exception)
                {
                    continue;
                }
                yield return converted;
            }
        }

        /// <summary>
        /// The value of the key, or the default when the dictionary has no such key.
        /// </summary>
        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
