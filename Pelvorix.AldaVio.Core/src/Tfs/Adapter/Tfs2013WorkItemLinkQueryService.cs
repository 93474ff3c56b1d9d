/*
 * Runs parent or child link queries: WIQL built from the query parameters is run as a link query
 * against a store fetched on each call, and each result is wrapped in an adapter.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.Tfs.Common;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    public class Tfs2013WorkItemLinkQueryService : IWorkItemLinkQueryService
    {
        public Tfs2013WorkItemLinkQueryService(IWorkItemStoreProvider storeProvider)
        {
            this.storeProvider = storeProvider;
        }

        public IEnumerable<IWorkItemLink> GetLinks(ParentWorkItemQuery queryParameters)
        {
            var multiLinkQuery = WiqlLinkQueryBuilder.Build(queryParameters);
            var links = new Query(this.GetStore(), multiLinkQuery.Wiql).RunLinkQuery();
            // Select is lazy, so adapters are created only as the caller enumerates, while the
            // link query itself has already run.
            return links.Select(item => new Tfs2013WorkItemLinkAdapter(item));
        }

        public IEnumerable<IWorkItemLink> GetLinks(ChildWorkItemQuery queryParameters)
        {
            var multiLinkQuery = WiqlLinkQueryBuilder.Build(queryParameters);
            var links = new Query(this.GetStore(), multiLinkQuery.Wiql).RunLinkQuery();
            return links.Select(item => new Tfs2013WorkItemLinkAdapter(item));
        }

        private WorkItemStore GetStore()
        {
            // The store is requested on every query rather than held, so each query uses whatever
            // store the provider returns at that moment.
            return this.storeProvider.GetWorkItemStore();
        }

        private readonly IWorkItemStoreProvider storeProvider;
    }
}
