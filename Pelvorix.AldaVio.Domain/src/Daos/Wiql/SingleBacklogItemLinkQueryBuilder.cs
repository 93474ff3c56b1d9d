using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// Builds the WIQL tree query of the given items with the children of the included types
    /// below them, leaving out cloaked items.
    /// </summary>
    public class SingleBacklogItemLinkQueryBuilder
    {
        private readonly AldaVioConfiguration configuration;
        private readonly IEnumerable<int> sourceIds;
        private readonly List<string> includedWorkItemTypes;

        public SingleBacklogItemLinkQueryBuilder(AldaVioConfiguration configuration, IEnumerable<int> sourceIds, List<string> includedWorkItemTypes)
        {
            this.configuration = configuration;
            this.sourceIds = sourceIds;
            this.includedWorkItemTypes = includedWorkItemTypes;
        }

        public Query CreateQuery(WorkItemStore store)
        {
            return new Query(store, FormatQuery());
        }

        public string FormatQuery()
        {
            // Quotes are doubled so each type name stays one WIQL string literal; a type named
            // Bob's Bug becomes 'Bob''s Bug'.
            var types = string.Join(",", includedWorkItemTypes.Select(t => "'" + t.Replace("'", "''") + "'").ToArray());
            // The cloaked-state clause is joined straight to mode(Recursive) with no space between
            // them, so its text has to carry its own separating space.
            return string.Format("SELECT [System.Id] FROM WorkItemLinks WHERE [System.Links.LinkType] = 'System.LinkTypes.Hierarchy-Forward' " +
                "AND [Source].[System.Id] IN ({0}) AND [Target].[System.WorkItemType] IN ({1}) {2}mode(Recursive) ",
                ItemQueryBuilder.IdList(sourceIds), types, new CloakedStateClause { Value = configuration.Features.CloakedState.Value });
        }
    }
}
