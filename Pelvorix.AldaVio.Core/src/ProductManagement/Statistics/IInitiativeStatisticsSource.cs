/*
 * Supplies children statistics for one initiative or many; the batch overload adds a loadAllAtOnce
 * flag, and both take an optional team Guid.
 */
namespace Pelvorix.AldaVio.Core.ProductManagement.Statistics
{
    using System;
    using System.Collections.Generic;
    using Pelvorix.AldaVio.Core.Configuration;

    public interface IInitiativeStatisticsSource
    {
        ChildrenStatistics Get(ProjectConfiguration config, int initiativeId, Guid? teamId);
        IEnumerable<ChildrenStatistics> Get(ProjectConfiguration config, int[] initiativeIds, bool loadAllAtOnce, Guid? teamId);
    }
}
