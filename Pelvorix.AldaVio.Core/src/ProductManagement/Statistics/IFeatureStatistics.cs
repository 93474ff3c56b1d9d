/*
 * Computes children statistics for a batch of feature ids under one project configuration,
 * returned as a single list.
 */
namespace Pelvorix.AldaVio.Core.ProductManagement.Statistics
{
    using System.Collections.Generic;
    using Pelvorix.AldaVio.Core.Configuration;
    using Pelvorix.AldaVio.Core.Ranking;

    public interface IFeatureStatistics
    {
        List<ChildrenStatistics> GetAll(ProjectConfiguration config, int[] featureIds);
    }
}
