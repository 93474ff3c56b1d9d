/*
 * Wraps a work item link info so callers read its source and target ids through IWorkItemLink,
 * without using the client type directly.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    public class Tfs2013WorkItemLinkAdapter : IWorkItemLink
    {
        private readonly WorkItemLinkInfo item;

        public Tfs2013WorkItemLinkAdapter(WorkItemLinkInfo item)
        {
            this.item = item;
        }

        public int SourceId
        {
            get
            {
                return item.SourceId;
            }
        }

        public int TargetId
        {
            get
            {
                return item.TargetId;
            }
        }

        public override string ToString()
        {
            // Formats the link as source, target and link type id; source 12, target 34 and type 2
            // give "12 => 34 (2)".
            return string.Format("{0} => {1} ({2})", this.SourceId, this.TargetId, this.item.LinkTypeId);
        }
    }
}
