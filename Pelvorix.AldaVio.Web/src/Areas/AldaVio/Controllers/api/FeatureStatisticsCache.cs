/*
 * Stores ChildrenStatistics per feature in the ASP.NET cache of the current HTTP request, so a
 * request context is required. Keys join the feature id and the current project collection name:
 * feature 42 in collection "C" becomes "42:C". Entries have no absolute expiry. Each gets a
 * sliding expiry of 60 to 119 minutes, so entries stored together do not all expire at once.
 */
using System;
using Pelvorix.AldaVio.Core.ProductManagement.Statistics;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    using System.Web;
    using System.Web.Caching;
    public class FeatureStatisticsCache : IFeatureStatisticsCache
    {
        private readonly IWorkItemStoreProvider context;
        private const CacheDependency NoCacheDependency = null;
        private readonly DateTime noAbsoluteExpiration = System.Web.Caching.Cache.NoAbsoluteExpiration;

        public FeatureStatisticsCache(IWorkItemStoreProvider context)
        {
            this.context = context;
        }

        public void Set(int featureId, ChildrenStatistics stats)
        {
            HttpContext.Current.Cache.Insert(this.Id(featureId), stats, NoCacheDependency, this.noAbsoluteExpiration, TimeSpan.FromMinutes(RandomValue.Between(60, 120)));
        }

        public ChildrenStatistics Get(int featureId)
        {
            var cacheItem = HttpContext.Current.Cache.Get(this.Id(featureId));
            // Returns null when the key is missing or the cached object is not ChildrenStatistics.
            return cacheItem as ChildrenStatistics;
        }

        private string Id(int featureId)
        {
            return $"{featureId}:{this.GetCurrentCollectionName()}";
        }

        public void Invalidate(int featureId)
        {
            HttpContext.Current.Cache.Remove(this.Id(featureId));    
        }

        private string GetCurrentCollectionName()
        {
            return context.GetWorkItemStore().TeamProjectCollection.Name;
        }
    }
}
