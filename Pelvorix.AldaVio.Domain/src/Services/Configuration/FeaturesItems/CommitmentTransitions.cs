/*
 * List of per-type commitment transitions that decides whether a backlog item or a raw work item
 * may be committed. It finds the transition configured for the item's type and asks that
 * transition.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems
{
    public class CommitmentTransitions : List<Transition>
    {
        public Transition GetTransitionFor(string workItemType)
        {
            // SingleOrDefault throws if two transitions name the same type, so each type may
            // appear at most once; a type with no entry gives null, and CanCommitTo then returns
            // false.
            return this.SingleOrDefault(t => t.WorkItemType == workItemType);
        }

        public bool CanCommitTo(IBacklogItem backlogItem)
        {
            var transition = GetTransitionFor(backlogItem.BacklogItemType.Name);
            return transition != null && transition.IsAllowedFor(backlogItem);
        }

        public bool CanCommitTo(WorkItem workItem)
        {
            var transition = GetTransitionFor(workItem.Type.Name);
            return transition != null && transition.IsAllowedFor(workItem);
        }
    }
}
