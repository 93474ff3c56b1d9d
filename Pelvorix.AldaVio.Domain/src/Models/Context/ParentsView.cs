/*
 * Tracks which backlog items are shown expanded or collapsed as parents, keeping only explicit
 * user choices in two sets. When an item has no recorded choice, its state falls back to a
 * default: expanded while the item is not done, collapsed once done. Toggle reads the effective
 * state and records the opposite choice. ClearState removes recorded choices so that items return
 * to that default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    public class ParentsView
    {
        /// <summary>
        /// Explicit choices only. Collapse and Expand each remove the id from the other set before
        /// adding it, so an id is in at most one of these two sets.
        /// </summary>
        private readonly HashSet<int> expandedParents;
        private readonly HashSet<int> collapsedParents;

        public ParentsView()
        {
            expandedParents = new HashSet<int>();
            collapsedParents = new HashSet<int>();
        }

        /// <summary>
        /// Toggles from the effective state, default included. A not-done item with no recorded
        /// choice is treated as Expanded, so its first toggle records it in collapsedParents.
        /// </summary>
        public void Toggle(IBacklogItem backlogItem)
        {
            var state = GetParentState(backlogItem);
            if (state == ParentState.Expanded) Collapse(backlogItem.Id);
            else Expand(backlogItem.Id);
        }

        /// <summary>
        /// Applies the same per-id switch to each id in turn. A null list throws, and an empty list
        /// changes nothing.
        /// </summary>
        public void Collapse(List<int> backlogItemIds)
        {
            backlogItemIds.ForEach(Collapse);
        }

        public void Expand(List<int> backlogItemIds)
        {
            backlogItemIds.ForEach(Expand);
        }

        private void Collapse(int id)
        {
            RemoveParent(id, expandedParents);
            AddParent(id, collapsedParents);
        }

        private void Expand(int id)
        {
            RemoveParent(id, collapsedParents);
            AddParent(id, expandedParents);
        }

        private void AddParent(int id, HashSet<int> parents)
        {
            if (!parents.Contains(id)) parents.Add(id);
        }

        private void RemoveParent(int id, HashSet<int> parents)
        {
            if (parents.Contains(id)) parents.Remove(id);
        }

        /// <summary>
        /// Explicit choices are checked before the default, so a recorded choice outranks the
        /// item's done state even if that state changes later.
        /// </summary>
        public ParentState GetParentState(IBacklogItem backlogItem)
        {
            if (expandedParents.Contains(backlogItem.Id)) return ParentState.Expanded;
            if (collapsedParents.Contains(backlogItem.Id)) return ParentState.Collapsed;

            return GetDefaultParentState(backlogItem);
        }

        private ParentState GetDefaultParentState(IBacklogItem backlogItem)
        {
            if (backlogItem.IsNotDone) return ParentState.Expanded;
            return ParentState.Collapsed;
        }

        /// <summary>
        /// Unlike Collapse or Expand, this leaves the ids in neither set. Their state then follows
        /// GetDefaultParentState again.
        /// </summary>
        public void ClearState(List<int> backlogItemIdList)
        {
            backlogItemIdList.ForEach(id =>
            {
                RemoveParent(id, expandedParents);
                RemoveParent(id, collapsedParents);
            });
        }
    }
}
