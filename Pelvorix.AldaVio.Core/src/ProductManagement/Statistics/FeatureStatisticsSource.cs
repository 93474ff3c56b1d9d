using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;

namespace Pelvorix.AldaVio.Core.ProductManagement.Statistics
{
    /// <summary>
    /// Serves feature statistics from the cache and computes only the missing ones, storing them
    /// for later calls.
    /// </summary>
    public class FeatureStatisticsSource : IFeatureStatistics
    {
        private readonly FeatureStatisticsService _statisticsService;
        private readonly IFeatureStatisticsCache _cache;

        public FeatureStatisticsSource(FeatureStatisticsService statisticsService, IFeatureStatisticsCache cache)
        {
            _statisticsService = statisticsService;
            _cache = cache;
        }

        public List<ChildrenStatistics> GetAll(ProjectConfiguration config, int[] featureIds)
        {
            return Get(config, featureIds, true);
        }

        /// <summary>
        /// One entry per feature id, in the given order. With loadAllAtOnce the missing features
        /// are computed in one batch, otherwise one by one; forceRefresh ignores the cache.
        /// </summary>
        public List<ChildrenStatistics> Get(ProjectConfiguration config, int[] featureIds, bool loadAllAtOnce, bool forceRefresh = false)
        {
            var statistics = new Dictionary<int, ChildrenStatistics>();
            foreach (var featureId in featureIds.Distinct())
            {
                var cached = forceRefresh ? null : _cache.Get(featureId);
                if (cached != null) statistics[featureId] = cached;
            }

            var missing = featureIds.Distinct().Where(id => !statistics.ContainsKey(id)).ToArray();
            var computed = loadAllAtOnce
                ? _statisticsService.GetStatistics(config, missing)
                : missing.SelectMany(id => _statisticsService.GetStatistics(config, new[] { id })).ToList();

            foreach (var featureStatistics in computed)
            {
                _cache.Set(featureStatistics.Id, featureStatistics);
                statistics[featureStatistics.Id] = featureStatistics;
            }

            return featureIds.Select(id => statistics[id]).ToList();
        }

        public void Invalidate(int featureId)
        {
            _cache.Invalidate(featureId);
        }

        public void Invalidate(IEnumerable<int> featureIds)
        {
            foreach (var featureId in featureIds)
            {
                _cache.Invalidate(featureId);
            }
        }
    }
}
