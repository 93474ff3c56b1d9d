using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql.ProductManagement
{
    /// <summary>
    /// Builds the WIQL link query of the features that are parents of the given backlog items.
    /// </summary>
    public class FeaturesLinkQueryBuilder
    {
        private readonly AldaVioConfiguration configuration;
        private readonly string featureWorkItemType;
        private readonly IEnumerable<int> backlogIds;

        public FeaturesLinkQueryBuilder(AldaVioConfiguration configuration, string featureWorkItemType, IEnumerable<int> backlogIds)
        {
            this.configuration = configuration;
            this.featureWorkItemType = featureWorkItemType;
            this.backlogIds = backlogIds;
        }

        public Query CreateQuery(WorkItemStore store)
        {
            return new Query(store, FormatQuery());
        }

        public string FormatQuery()
        {
            // MustContain keeps only links whose source is a feature and whose target is one of
            // the given ids. The type name is escaped, and the cloaked-state clause is formatted
            // into the text before the mode.
            return string.Format("SELECT [System.Id] FROM WorkItemLinks WHERE [System.Links.LinkType] = 'System.LinkTypes.Hierarchy-Forward' " +
                "AND [Source].[System.WorkItemType] = '{0}' AND [Target].[System.Id] IN ({1}) {2}mode(MustContain) ",
                ProductManagementLinkQueryBuilder.Escape(featureWorkItemType), ItemQueryBuilder.IdList(backlogIds), new CloakedStateClause { Value = configuration.Features.CloakedState.Value });
        }
    }
}
