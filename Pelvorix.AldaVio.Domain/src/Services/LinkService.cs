/*
 * Moves work items between parents in a work item store, for both hierarchy links and related
 * (network) links. Each public method loads the child through workItemDao, removes the child's
 * current parent or related links, then adds a link to the new parent and saves the child. A
 * parent id of 0 means detach only, and the child is saved only if a link was actually removed.
 * Which hierarchy link type is allowed comes from the current project's AldaVioConfiguration
 * through FindHierarchicalLink.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using System;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Services
{
    public class LinkService : ILinkService
    {
        private readonly IWorkItemDao workItemDao;
        private readonly IApplicationContext applicationContext;

        private const string DefaultHierarchyLinkType = "System.LinkTypes.Hierarchy";
        private const string DefaultRelatedLinkType = "System.LinkTypes.Related";

        public LinkService(IWorkItemDao workItemDao,
            IApplicationContext applicationContext)
        {
            this.workItemDao = workItemDao;
            this.applicationContext = applicationContext;
        }

        /// <summary>
        /// Looks the related link type up by its reference name in the store's link type
        /// collection.
        /// </summary>
        public WorkItemLinkType GetDefaultRelatedLinkType() => applicationContext.WorkItemStore.WorkItemLinkTypes[DefaultRelatedLinkType];

        public void RelinkItem(int childId, int nextParentId)
        {
            var child = workItemDao.GetWorkItem(childId);
            RelinkItem(child, nextParentId);
        }

        public void UnlinkRelatedItem(int childId, int parentId)
        {
            var child = workItemDao.GetWorkItem(childId);
            // The matching links are copied into a list first, so the removals below do not modify
            // the collection while it is being enumerated.
            var relatedLinks = child.WorkItemLinks.Cast<WorkItemLink>()
                .Where(link => link.Connects(child.Id, parentId))
                .ToList();
            relatedLinks.ForEach(l => child.WorkItemLinks.Remove(l));
            // Saves only when at least one link was removed.
            if (relatedLinks.Count > 0) child.Save();
        }

        public void RelinkRelatedItem(int childId, string relatedTypeName, int nextParentId)
        {
            var child = workItemDao.GetWorkItem(childId);
            // With a non-zero parent, the removal result is ignored because AdoptChild saves the
            // child anyway, which persists the removals and the new link together.
            if (nextParentId == 0)
            {
                if (OrphanizeRelatedItem(child, relatedTypeName)) child.Save();
            }
            else
            {
                // old parent orphanized
                OrphanizeRelatedItem(child, relatedTypeName);

                // new parent assigned
                AdoptChild(child, GetDefaultRelatedLinkType(), nextParentId);
            }
        }

        public void AdoptRelatedChild(int childId, int nextParentId)
        {
            var child = workItemDao.GetWorkItem(childId);
            AdoptChild(child, GetDefaultRelatedLinkType(), nextParentId);
        }

        private void RelinkItem(WorkItem child, int nextParentId)
        {
            if (nextParentId == 0)
            {
                if (OrphanizeItem(child)) child.Save();
            }
            else
            {
                var nextParent = workItemDao.GetWorkItem(nextParentId);

                var link = FindHierarchicalLink(applicationContext.WorkItemStore,
                    applicationContext.Project.CurrentProject.AldaVioConfiguration,
                    nextParent.Type.Name, child.Type.Name);
                // If the configuration allows no link between these two types, return before
                // orphanizing, so the child keeps its current parent.
                if (link == null) return;

                // old parent orphanized
                OrphanizeItem(child);

                // new parent assigned
                AdoptChild(child, link, nextParentId);
            }
        }

        private bool OrphanizeItem(WorkItem child)
        {
            var existingLinks = child.WorkItemLinks.Cast<WorkItemLink>().ToList();
            foreach (var workItemLink in existingLinks)
            {
                var parentId = workItemLink.GetParentId(child);
                // Skips links for which GetParentId yields 0.
                if (parentId == 0) continue;

                var parent = workItemDao.GetWorkItem(parentId);

                var link = FindHierarchicalLink(applicationContext.WorkItemStore,
                    applicationContext.Project.CurrentProject.AldaVioConfiguration,
                    parent.Type.Name, child.Type.Name);
                // Removes the link when the configuration allows some hierarchy link between the
                // parent's type and the child's type; the link's own type is not compared.
                if (link != null) child.WorkItemLinks.Remove(workItemLink);
            }

            // The change is detected by comparing counts: for example, 3 links before and 2 after
            // gives true.
            return existingLinks.Count != child.WorkItemLinks.Count;
        }

        private bool OrphanizeRelatedItem(WorkItem child, string relatedTypeName)
        {
            var existingLinks = child.WorkItemLinks.Cast<WorkItemLink>().ToList();
            // get related links, i.e. the ones with network topology
            var relatedLinks = existingLinks.Where(l=>
                l.LinkTypeEnd.LinkType.LinkTopology == WorkItemLinkType.Topology.Network);

            foreach (var workItemLink in relatedLinks)
            {
                // Takes whichever end of the link is not the child.
                var relatedId = workItemLink.SourceId == child.Id ? workItemLink.TargetId : workItemLink.SourceId;

                var relatedItem = workItemDao.GetWorkItem(relatedId);
                // Type names are compared case-insensitively, so "bug" matches a "Bug" item.
                if (relatedItem.Type.Name.Equals(relatedTypeName, StringComparison.InvariantCultureIgnoreCase))
                    child.WorkItemLinks.Remove(workItemLink);
            }

            return existingLinks.Count != child.WorkItemLinks.Count;
        }


        private static void AdoptChild(WorkItem child, WorkItemLinkType link, int parentId)
        {
            // The link is added on the child and uses the reverse end, so it points from the child
            // back to the parent.
            var hierarchyLink = new WorkItemLink(link.ReverseEnd, parentId);
            child.WorkItemLinks.Add(hierarchyLink);
            child.Save();
        }

        /// <summary>
        /// A null result means the child type may not be placed under the parent type.
        /// </summary>
        private static WorkItemLinkType FindHierarchicalLink(WorkItemStore store, AldaVioConfiguration aldaVioConfiguration, string parentWorkItemType, string childWorkItemType)
        {
            Configuration.Types.WorkItemLink link;
            Configuration.Types.VisibleWorkItemType vwit =
                aldaVioConfiguration.VisibleWorkItemTypes.GetWorkItemType(parentWorkItemType);

            // A parent type that is not on the boards, or is marked as allowing no links, rejects
            // every child type.
            if (vwit == null || vwit.NoLinksAllowed) return null; //fails
            // A visible parent type with no configured links accepts any child type through the
            // default hierarchy link.
            if (vwit.Links.Count == 0) return store.WorkItemLinkTypes[DefaultHierarchyLinkType]; // succeeds

            // Matches the first entry whose WorkItemType equals the child type, compared
            // case-sensitively.
            link = vwit.Links.FirstOrDefault(l => l.WorkItemType == childWorkItemType);
            if (link == null) return null; //fails

            // Returns the store link type whose forward-end immutable name equals the configured
            // name, or null if no link type in the store matches.
            return store.WorkItemLinkTypes.FirstOrDefault(lt => lt.ForwardEnd.ImmutableName == link.LinkType);
        }
    }
}
