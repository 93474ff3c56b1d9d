using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    /// <summary>
    /// Builds the WIQL query that reads the given work items with the fields the boards use.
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
            return new Query(store, FormatQuery(ids));
        }

        public string FormatQuery(int[] ids)
        {
            return string.Format("SELECT {0} FROM WorkItems WHERE [System.Id] IN ({1}) ", FieldList(fields), IdList(ids));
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
