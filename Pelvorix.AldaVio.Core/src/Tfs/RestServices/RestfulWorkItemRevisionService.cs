/*
 * Loads one work item from the store the provider gives and maps each of its server revisions, in
 * the order the item lists them, to a Revision holding the revision number, save time and all
 * field values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Tfs.RestServices
{
    /// <summary>
    /// Reads a work item's revisions from the store the provider hands out.
    /// </summary>
    public class RestfulWorkItemRevisionService : IWorkItemRevisionService
    {
        private readonly IWorkItemStoreProvider storeProvider;

        public RestfulWorkItemRevisionService(IWorkItemStoreProvider storeProvider)
        {
            this.storeProvider = storeProvider;
        }

        /// <summary>
        /// Oldest first; each revision holds every field value of the item as saved then.
        /// </summary>
        public IList<Revision> GetRevisions(int workItemId)
        {
            var item = storeProvider.GetWorkItemStore().GetWorkItem(workItemId);

            return item.Revisions.Cast<Microsoft.TeamFoundation.WorkItemTracking.Client.Revision>()
                .Select(revision => ToRevision(workItemId, revision))
                .ToList();
        }

        private static Revision ToRevision(int workItemId, Microsoft.TeamFoundation.WorkItemTracking.Client.Revision revision)
        {
            // Rev is one-based: the server's zero-based Index 0 becomes revision 1.
            // Convert.ToDateTime turns a null ChangedDate into DateTime.MinValue.
            var result = new Revision
            {
                WorkItemId = workItemId,
                Rev = revision.Index + 1,
                ChangedDate = Convert.ToDateTime(revision["System.ChangedDate"])
            };

            foreach (Field field in revision.Fields)
            {
                // Indexer assignment, not Add, so a repeated reference name overwrites instead of
                // throwing; keys compare case-insensitively through the Revision constructor.
                result.Fields[field.ReferenceName] = field.Value;
            }

            return result;
        }
    }
}
