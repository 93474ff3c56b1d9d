using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Removes every entry that matches the condition and returns how many were removed.
        /// </summary>
        public static int Remove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<TKey, TValue, bool> condition)
        {
            List<TKey> keys = dictionary.Where(entry => condition(entry.Key, entry.Value)).Select(entry => entry.Key).ToList();
            foreach (TKey key in keys)
            {
                dictionary.Remove(key);
            }

            return keys.Count;
        }
    }
}
