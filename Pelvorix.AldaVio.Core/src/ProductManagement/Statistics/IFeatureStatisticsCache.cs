/*
 * Holds children statistics per feature id, with set, get and invalidate for a single feature.
 */
namespace Pelvorix.AldaVio.Core.ProductManagement.Statistics
{
    using Pelvorix.AldaVio.Core.Configuration;

    public interface IFeatureStatisticsCache
    {
        void Set(int featureId, ChildrenStatistics stats);
        ChildrenStatistics Get(int featureId);
        void Invalidate(int featureId);
    }
}
