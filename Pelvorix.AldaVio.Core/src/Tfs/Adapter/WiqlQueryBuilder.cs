using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// Writes the WIQL of flat work item queries.
    /// </summary>
    public static class WiqlQueryBuilder
    {
        /// <summary>
        /// For example: SELECT [System.Id], [Rank] FROM WorkItems WHERE [System.TeamProject] = 'P'
        /// AND [System.WorkItemType] IN ('Feature') AND [System.State] &lt;&gt; 'Removed' ORDER BY [Rank]
        /// </summary>
        public static string Build(WorkItemQuery query)
        {
            var conditions = new List<string>();
            WiqlBuilder.Equal(conditions, null, "System.TeamProject", query.Project);
            WiqlBuilder.In(conditions, null, "System.WorkItemType", query.WorkItemTypes);
            WiqlBuilder.NotEqual(conditions, null, "System.State", query.ExcludedStates);
            if (query.Ids != null) WiqlBuilder.In(conditions, null, "System.Id", query.Ids);
            WiqlBuilder.Paths(conditions, null, "System.AreaPath", query.AreaPaths, query.UnderAreaPaths);
            WiqlBuilder.Paths(conditions, null, "System.IterationPath", query.IterationPaths, query.UnderIterationPaths);

            var wiql = WiqlBuilder.Select(query.Fields) + " FROM WorkItems" + WiqlBuilder.Where(conditions);
            if (query.OrderByFields.Count > 0)
                wiql += " ORDER BY " + string.Join(", ", query.OrderByFields.Select(f => WiqlBuilder.Field(null, f)));
            return wiql;
        }

        /// <summary>
        /// The items with the given ids, with the given fields selected.
        /// </summary>
        public static string Build(IEnumerable<int> ids, IEnumerable<string> fields)
        {
            var conditions = new List<string>();
            WiqlBuilder.In(conditions, null, "System.Id", ids);
            return WiqlBuilder.Select(fields) + " FROM WorkItems" + WiqlBuilder.Where(conditions);
        }
    }
}
