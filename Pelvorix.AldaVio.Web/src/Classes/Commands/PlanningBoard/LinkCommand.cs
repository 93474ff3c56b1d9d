/*
 * Moves a work item under a new parent, or detaches it from its parents. Which link type may join
 * two work item types comes from the project configuration, with the standard hierarchy link type
 * as the fallback. A move removes the child's existing links to items that could be its parent,
 * adds a link to the new parent, and saves the child once.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using System.Collections.Generic;
using System.Linq;
using WorkItemLink = Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItemLink;

namespace Pelvorix.AldaVio.Web.Classes.Commands.PlanningBoard
{
    public class LinkCommand : ILinkCommand
    {
        private readonly IWorkItemDao workItemDao;
        private readonly IUserContext userContext;
        
        public LinkCommand(IWorkItemDao workItemDao, IUserContext userContext)
        {
            this.workItemDao = workItemDao;
            this.userContext = userContext;
        }

        /// <summary>
        /// A parent id of 0 means the child is detached and given no new parent.
        /// </summary>
        public void RelinkItem(int childId, int nextParentId)
        {
            WorkItem child = this.workItemDao.GetWorkItem(childId);
            this.RelinkItem(child, nextParentId);
        }

        private void RelinkItem(WorkItem child, int nextParentId)
        {
            if (nextParentId == 0)
            {
                // When detaching, the child is saved only if at least one link was actually
                // removed.
                if (this.OrphanizeItem(child)) child.Save();
                return;
            }

            WorkItem newParent = this.workItemDao.GetWorkItem(nextParentId);
            WorkItemLinkType hierarchicalLink = FindHierarchicalLink(
                this.userContext.WorkItemStore, 
                this.userContext.Project.CurrentProject.AldaVioConfiguration,
                newParent.Type.Name, 
                child.Type.Name);

            // If configuration allows no link from the new parent's type to the child's type, the
            // child is left untouched and keeps its current parents.
            if (hierarchicalLink == null) return;

            this.OrphanizeItem(child);
            AdoptChild(child, hierarchicalLink, nextParentId);
        }

        private bool OrphanizeItem(WorkItem child)
        {
            // Iterates over a copy so that links can be removed from the child's own collection
            // inside the loop.
            List<WorkItemLink> linkList = child.WorkItemLinks.Cast<WorkItemLink>().ToList();

            foreach (WorkItemLink link in linkList)
            {
                int otherCardId = 0;
                // Finds the item at the other end of the link. A link matching neither case leaves
                // otherCardId at 0 and is kept.
                if (link.LinkTypeEnd.IsForwardLink && child.Id == link.TargetId)
                {
                    otherCardId = link.SourceId;
                }
                else if (!link.LinkTypeEnd.IsForwardLink && child.Id == link.SourceId)
                {
                    otherCardId = link.TargetId;
                }

                if (otherCardId != 0)
                {
                    WorkItem otherCard = this.workItemDao.GetWorkItem(otherCardId);
                    WorkItemLinkType hierarchicalLink = FindHierarchicalLink(
                        this.userContext.WorkItemStore, 
                        this.userContext.Project.CurrentProject.AldaVioConfiguration,
                        otherCard.Type.Name, 
                        child.Type.Name);
                    
                    // The link is removed whenever the other item's type may be a parent of the
                    // child's type, whatever the link's own type is.
                    if (hierarchicalLink != null)
                    {
                        child.WorkItemLinks.Remove(link);
                    }
                }
            }

            // Detects removals by comparing the collection's size with the size of the copy.
            bool linkWasRemoved = linkList.Count != child.WorkItemLinks.Count;

            return linkWasRemoved;
        }

        private static void AdoptChild(WorkItem child, WorkItemLinkType hierarchicalLink, int parentId)
        {
            // The child carries the reverse end of the link type, pointing at the parent.
            WorkItemLink link = new WorkItemLink(hierarchicalLink.ReverseEnd, parentId);
            child.WorkItemLinks.Add(link);
            child.Save();
        }

        private static WorkItemLinkType FindHierarchicalLink(WorkItemStore store, AldaVioConfiguration templateConfiguration, string parentWorkItemType, string childWorkItemType)
        {
            VisibleWorkItemType visibleParent = templateConfiguration.VisibleWorkItemTypes.GetWorkItemType(parentWorkItemType);
            if (visibleParent.NoLinksAllowed)
                return null;
            
            // A visible parent type with no configured links accepts any child through the
            // standard hierarchy link type.
            if (visibleParent.Links.Count == 0)
                return store.WorkItemLinkTypes["System.LinkTypes.Hierarchy"];

            var link = visibleParent.Links.FirstOrDefault(l => l.WorkItemType == childWorkItemType);
            if (link == null)
                return null;

            // Returns null if no link type in the store has a forward end with the configured
            // name.
            WorkItemLinkType associatedLinkType = store.WorkItemLinkTypes.FirstOrDefault(lt => lt.ForwardEnd.ImmutableName == link.LinkType);
            return associatedLinkType;
        }
    }
}
