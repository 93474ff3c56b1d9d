/*
 * Extension helpers for work item links: flattening link rows into their target ids, and working
 * out which end of a link is the parent.
 */
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Daos
{
    public static class WorkItemLinkInfoExtensions
    {
        public static int[] ToTargetIdArray(this WorkItemLinkInfo[] links)
        {
            return links.Select(l => l.TargetId).ToArray();
        }

        public static bool Connects(this WorkItemLink link, int childId, int parentId)
        {
            return childId == link.TargetId ? link.SourceId == parentId : link.TargetId == parentId;
        }

        /// <summary>
        /// Returns 0 when the child is not on the end that the link direction expects.
        /// </summary>
        public static int GetParentId(this WorkItemLink link, WorkItem child)
        {
            int parentId = 0;

            if (link.LinkTypeEnd.IsForwardLink && child.Id == link.TargetId) parentId = link.SourceId;
            else if (!link.LinkTypeEnd.IsForwardLink && child.Id == link.SourceId) parentId = link.TargetId;

            return parentId;
        }
    }
}
