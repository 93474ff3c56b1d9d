/*
 * Caches values in the ASP.NET cache of the current HTTP request. Entries expire at a fixed UTC
 * time with no sliding renewal or dependency. Get returns null when the key is absent or the value
 * is not a T.
 */
using System;
using System.Web;
using System.Web.Caching;
using Pelvorix.AldaVio.Core.Common;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public class AspNetValuCache : IValueCache
    {
        private const CacheDependency NoCacheDependency = null;
        private readonly TimeSpan _noSlidingExpiration = Cache.NoSlidingExpiration;

        public void Store(string key, object value, TimeSpan duration)
        {
            HttpContext.Current.Cache
                .Insert(key, value, NoCacheDependency, DateTime.UtcNow + duration, _noSlidingExpiration);
        }

        public T Get<T>(string key) where T : class
        {
            var obj = HttpContext.Current.Cache[key];
            return obj as T;
        }
    }
}
