using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql.ProductManagement
{
    /// <summary>
    /// Builds the WIQL query that reads those of the given work items that are of one type.
    /// </summary>
    public class ItemsByTypeQueryBuilder
    {
        private readonly List<string> fields;

        public ItemsByTypeQueryBuilder(List<string> fields)
        {
            this.fields = fields;
        }

        public Query CreateQuery(WorkItemStore store, int[] ids, string workItemType)
        {
            return new Query(store, string.Format("SELECT {0} FROM WorkItems WHERE [System.Id] IN ({1}) AND [System.WorkItemType] = '{2}' ",
                ItemQueryBuilder.FieldList(fields), ItemQueryBuilder.IdList(ids), ProductManagementLinkQueryBuilder.Escape(workItemType)));
        }
    }
}
