using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql.ProductManagement
{
    /// <summary>
    /// Builds the WIQL link query of the features under an iteration and an area, within the
    /// team's iterations and areas and outside the excluded states, with their children.
    /// </summary>
    public class ProductManagementLinkQueryBuilder
    {
        private readonly AldaVioConfiguration configuration;
        private readonly string featureWorkItemType;
        private readonly string iterationPath;
        private readonly IEnumerable<int> teamIterationIds;
        private readonly string areaPath;
        private readonly List<int> teamAreaIds;
        private readonly List<string> excludedStates;

        public ProductManagementLinkQueryBuilder(AldaVioConfiguration configuration, string featureWorkItemType, string iterationPath, IEnumerable<int> teamIterationIds, string areaPath, List<int> teamAreaIds, List<string> excludedStates)
        {
            this.configuration = configuration;
            this.featureWorkItemType = featureWorkItemType;
            this.iterationPath = iterationPath;
            this.teamIterationIds = teamIterationIds;
            this.areaPath = areaPath;
            this.teamAreaIds = teamAreaIds;
            this.excludedStates = excludedStates;
        }

        public Query CreateQuery(WorkItemStore store)
        {
            return new Query(store, FormatQuery());
        }

        public string FormatQuery()
        {
            var builder = new StringBuilder();
            // Every piece ends in a space, so the next piece can be appended directly.
            builder.Append("SELECT [System.Id] FROM WorkItemLinks WHERE [System.Links.LinkType] = 'System.LinkTypes.Hierarchy-Forward' ");
            builder.AppendFormat("AND [Source].[System.WorkItemType] = '{0}' ", Escape(featureWorkItemType));
            builder.AppendFormat("AND [Source].[System.IterationPath] UNDER '{0}' ", Escape(iterationPath));
            builder.AppendFormat("AND [Source].[System.AreaPath] UNDER '{0}' ", Escape(areaPath));
            // An empty id list adds no clause instead of an empty IN list. A null list would throw
            // here.
            if (teamIterationIds.Any())
                builder.AppendFormat("AND [Source].[System.IterationId] IN ({0}) ", ItemQueryBuilder.IdList(teamIterationIds));
            if (teamAreaIds.Any())
                builder.AppendFormat("AND [Source].[System.AreaId] IN ({0}) ", ItemQueryBuilder.IdList(teamAreaIds));
            if (excludedStates != null && excludedStates.Any())
                builder.AppendFormat("AND [Source].[System.State] NOT IN ({0}) ", string.Join(",", excludedStates.Select(s => "'" + Escape(s) + "'").ToArray()));
            // The cloaked-state clause must come before ORDER BY, since WIQL takes no conditions
            // after it.
            builder.Append(new CloakedStateClause { Value = configuration.Features.CloakedState.Value });
            var rankField = configuration.Features.RankField;
            // With no valid rank field, features are ordered by id alone; otherwise by rank, then
            // id. MayContain keeps features that have no children.
            builder.AppendFormat("ORDER BY {0}[System.Id] mode(MayContain) ", rankField.IsNotValid || rankField.IsEmpty ? string.Empty : "[" + rankField.ReferenceName + "],");
            return builder.ToString();
        }

        internal static string Escape(string value)
        {
            // Doubling single quotes keeps a value from ending the WIQL string literal. Null stays
            // null and formats as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
