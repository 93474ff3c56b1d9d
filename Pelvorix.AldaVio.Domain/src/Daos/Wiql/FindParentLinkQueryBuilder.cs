using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// Builds the WIQL link query from each of the items to its parent.
    /// </summary>
    public class FindParentLinkQueryBuilder
    {
        public int[] Ids { get; set; }

        public Query CreateQuery(WorkItemStore store)
        {
            return new Query(store, FormatQuery());
        }

        public string FormatQuery()
        {
            return string.Format("SELECT [System.Id] FROM WorkItemLinks WHERE [Source].[System.Id] IN ({0}) " +
                "AND [System.Links.LinkType] = 'System.LinkTypes.Hierarchy-Reverse' mode(MustContain) ", ItemQueryBuilder.IdList(Ids));
        }
    }
}
