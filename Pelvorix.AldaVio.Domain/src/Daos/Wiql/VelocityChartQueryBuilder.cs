using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// The work items of one iteration for the velocity chart: the same selection as the burndown
    /// query, read as they are now.
    /// </summary>
    public class VelocityChartQueryBuilder : BurndownQueryBuilder
    {
        public VelocityChartQueryBuilder(string iterationPath, string areaPath, string workField, List<string> workItemTypes, string cloakedState,
            IEnumerable<int> iterationIds, IEnumerable<int> areaIds)
            : base(iterationPath, areaPath, workField, workItemTypes, cloakedState, iterationIds, areaIds)
        {
        }
    }
}
