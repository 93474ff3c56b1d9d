using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// Builds the query that reads the given work items, in the order of their ids, with the
    /// fields the boards use.
    /// </summary>
    public class ItemQueryBuilder
    {
        private readonly List<string> fields;

        public ItemQueryBuilder(List<string> fields)
        {
            this.fields = fields;
        }

        public Query CreateQuery(WorkItemStore store, int[] ids)
        {
            return new Query(store, FormatQuery(), ids);
        }

        public string FormatQuery()
        {
            return string.Format("SELECT {0} FROM WorkItems", FieldList(fields));
        }

        internal static string FieldList(IEnumerable<string> fields)
        {
            return string.Join(",", fields.Select(f => "[" + f + "]").ToArray());
        }

        internal static string IdList(IEnumerable<int> ids)
        {
            return string.Join(",", ids.Select(id => id.ToString(CultureInfo.InvariantCulture)).ToArray());
        }
    }
}
