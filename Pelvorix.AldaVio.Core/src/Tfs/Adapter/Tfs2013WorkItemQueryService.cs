using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// Runs the query objects as WIQL against the store the provider hands out and wraps each item
    /// found. Link queries give the children (child query) or the items themselves (parent query).
    /// </summary>
    public class Tfs2013WorkItemQueryService : IWorkItemQueryService
    {
        private readonly IWorkItemStoreProvider storeProvider;

        public Tfs2013WorkItemQueryService(IWorkItemStoreProvider storeProvider)
        {
            this.storeProvider = storeProvider;
        }

        /// <summary>
        /// Items come in the query's order; a query limited to no id finds nothing.
        /// </summary>
        public IEnumerable<IWorkItem> GetWorkItems(WorkItemQuery query)
        {
            if (query.Ids != null && query.Ids.Count == 0) return new List<IWorkItem>();
            return Run(WiqlQueryBuilder.Build(query));
        }

        public IEnumerable<IWorkItem> GetWorkItems(string wiql)
        {
            return Run(wiql);
        }

        /// <summary>
        /// The targets of the links found, each once, in link order.
        /// </summary>
        public IEnumerable<IWorkItem> GetWorkItems(ChildWorkItemQuery queryParameters)
        {
            var links = new Query(GetStore(), WiqlLinkQueryBuilder.Build(queryParameters).Wiql).RunLinkQuery();
            var ids = links.Where(link => link.SourceId != 0).Select(link => link.TargetId).Distinct().ToList();
            return GetWorkItems(ids, queryParameters.Fields);
        }

        /// <summary>
        /// The sources found: with a matching parent, or without one in DoesNotContain mode.
        /// </summary>
        public IEnumerable<IWorkItem> GetWorkItems(ParentWorkItemQuery queryParameters)
        {
            var links = new Query(GetStore(), WiqlLinkQueryBuilder.Build(queryParameters).Wiql).RunLinkQuery();
            var ids = links.Where(link => link.SourceId == 0).Select(link => link.TargetId).Distinct().ToList();
            return GetWorkItems(ids, queryParameters.Fields);
        }

        public IEnumerable<IWorkItem> GetWorkItems(IEnumerable<int> ids)
        {
            return GetWorkItems(ids, new string[0]);
        }

        /// <summary>
        /// The items in the order of the ids given; ids of items that do not exist are skipped.
        /// </summary>
        public IEnumerable<IWorkItem> GetWorkItems(IEnumerable<int> ids, IEnumerable<string> includeFields)
        {
            var idList = ids.Distinct().ToList();
            if (idList.Count == 0) return new List<IWorkItem>();

            var items = Run(WiqlQueryBuilder.Build(idList, includeFields)).ToDictionary(item => item.Id);
            return idList.Where(items.ContainsKey).Select(id => items[id]).ToList();
        }

        private List<IWorkItem> Run(string wiql)
        {
            var items = new Query(GetStore(), wiql).RunQuery();
            return items.Cast<WorkItem>().Select(item => (IWorkItem)new Tfs2013WorkItemAdapter(item)).ToList();
        }

        private WorkItemStore GetStore()
        {
            return storeProvider.GetWorkItemStore();
        }
    }
}
