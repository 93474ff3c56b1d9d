/*
 * A list of backlog items that also answers tree questions about them (children, descendants,
 * parents, roots and neighbours) using each item's Id, ParentId and IsChild. Child and descendant
 * lookups are computed on first request and stored per parent id, and the four lazy sets (parents,
 * roots, roots with children, orphans without descendants) are built once from the list as it
 * stands at that moment; adding or removing items afterwards does not refresh them. Filtering
 * methods return new BacklogItems instances, which start with empty caches. Previous/next
 * navigation works on list order and only looks at neighbouring positions.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Models
{
    public class BacklogItems : List<IBacklogItem>
    {
        /// <summary>
        /// Children per parent id, filled by GetChildren; parent 0 is never stored here because the
        /// top level comes from RootItems.
        /// </summary>
        private readonly Dictionary<int, BacklogItems> _children = new Dictionary<int, BacklogItems>();
        /// <summary>
        /// Pre-order descendant lists per parent id, filled by GetDescendents.
        /// </summary>
        private readonly Dictionary<int, BacklogItems> _descendents = new Dictionary<int, BacklogItems>();
        private BacklogItems _parents;
        private BacklogItems _rootItems;
        private BacklogItems _rootItemsWithChildren;
        private BacklogItems _orphansWithoutDescendants;

        public BacklogItems() { }

        public BacklogItems(IEnumerable<IBacklogItem> backlogItems) : base(backlogItems) { }

        /// <summary>
        /// Not derived from Count; it holds whatever a caller assigns.
        /// </summary>
        public int ActualCount { get; set; }

        public bool IsEmpty => Count == 0;

        public BacklogItems Parents
        {
            get { return _parents ?? (_parents = FindParentItems()); }
        }

        public BacklogItems RootItems
        {
            get { return _rootItems ?? (_rootItems = FindRootItems()); }
        }

        public BacklogItems RootItemsWithChildren
        {
            get { return _rootItemsWithChildren ?? (_rootItemsWithChildren = FindRootItemsWithChildren()); }
        }

        public BacklogItems OrphansWithoutDescendants
        {
            get { return _orphansWithoutDescendants ?? (_orphansWithoutDescendants = FindOrphansWithoutDescendants()); }
        }

        /// <summary>
        /// Enumerable.Except uses the items' default equality and yields distinct elements, so
        /// duplicate entries in this list also collapse to one.
        /// </summary>
        public BacklogItems Excluding(IBacklogItem selectedItem)
        {
            return new BacklogItems(this.Except(new[] { selectedItem }));
        }

        public BacklogItems Excluding(IBacklogItem[] selectedItems)
        {
            return new BacklogItems(this.Except(selectedItems));
        }

        public BacklogItems Excluding(BacklogItems backlogItems)
        {
            return new BacklogItems(this.Except(backlogItems));
        }

        /// <summary>
        /// Hides List.FindAll so the result is a BacklogItems with its own empty caches; a call
        /// through a List&lt;IBacklogItem&gt; reference still reaches the base method and returns a
        /// plain List.
        /// </summary>
        public new BacklogItems FindAll(Predicate<IBacklogItem> p)
        {
            return new BacklogItems(base.FindAll(p));
        }

        /// <summary>
        /// Works on a copy: every root with Rank 0 is removed together with all its descendants,
        /// e.g. root 5 with Rank 0 and children 6 and 7 drops all three, while items under ranked
        /// roots stay. FindRootItems is called directly rather than through the cached RootItems.
        /// </summary>
        public BacklogItems ExcludingUnprioritizedItems()
        {
            var rootItems = FindRootItems().Where(i => i.Rank == 0);
            var backlogItems = new BacklogItems(this);
            foreach (var rootItem in rootItems)
            {
                foreach (var descendent in GetDescendents(rootItem.Id))
                    backlogItems.Remove(descendent);
                backlogItems.Remove(rootItem);
            }
            return backlogItems;
        }

        /// <summary>
        /// Concatenates, per id in the given order, the item and its not-done descendants; if one
        /// selected id is a not-done descendant of another selected id, that item appears twice.
        /// </summary>
        public BacklogItems GetBacklogItemsToMove(IEnumerable<int> selectedBacklogItemIds)
        {
            var backlogItems = new BacklogItems();
            foreach (var selectedBacklogItemId in selectedBacklogItemIds)
                backlogItems.AddRange(GetBacklogItemsToMove(selectedBacklogItemId));
            return backlogItems;
        }

        /// <summary>
        /// SingleOrDefault returns null when no item has the id and throws when more than one does.
        /// </summary>
        public IBacklogItem GetById(int workItemId)
        {
            return this.SingleOrDefault(wi => wi.Id == workItemId);
        }

        /// <summary>
        /// Parent id 0 means the top level and returns the root items; other ids return items
        /// flagged IsChild that point at that parent, in list order.
        /// </summary>
        public BacklogItems GetChildren(int parentId)
        {
            if (parentId == 0)
                return RootItems;
            if (!_children.ContainsKey(parentId))
                _children[parentId] = FindAll(item => item.ParentId == parentId && item.IsChild);
            return _children[parentId];
        }

        public BacklogItems GetRankableChildren(int parentId)
        {
            return GetChildren(parentId).FindAll(item => item.Rankable);
        }

        /// <summary>
        /// Cached per parent id; see BuildDescendents for the ordering.
        /// </summary>
        public BacklogItems GetDescendents(int parentId)
        {
            if (!_descendents.ContainsKey(parentId))
                _descendents[parentId] = new BacklogItems(BuildDescendents(parentId));
            return _descendents[parentId];
        }

        /// <summary>
        /// Returns null for a root item and also when the parent id is not present in this list.
        /// </summary>
        public IBacklogItem GetParent(IBacklogItem item)
        {
            if (item == null || !item.IsChild)
                return null;
            return GetById(item.ParentId);
        }

        public bool HasDescendant(int parentId)
        {
            return GetDescendents(parentId).Any();
        }

        public BacklogItems InColumn(string type)
        {
            return FindAll(item => item.IsIn(type));
        }

        /// <summary>
        /// An item matches when fast track is enabled and its chosen column is the given one: the
        /// first column named like its FastTrackState that accepts it, else the first column that
        /// accepts it at all; if no column accepts it, the chosen column is null.
        /// </summary>
        public BacklogItems InFastTrackColumn(FastTrackColumn fastTrackColumn, List<FastTrackColumn> columns)
        {

                var backlogItems = this.Where(backlogItem => backlogItem.FastTrackEnabled &&
                (fastTrackColumn ==
              (columns.FirstOrDefault(c => (c.Name == backlogItem.FastTrackState)
              && c.Accepts((backlogItem)))
              ?? columns.FirstOrDefault(
                c => c.Accepts(backlogItem)))));

            return new BacklogItems(backlogItems);
        }

        /// <summary>
        /// Items with no parent found in this list step to the next such item, skipping any
        /// children in between; child items return only the directly following entry, and only when
        /// it shares their ParentId.
        /// </summary>
        public IBacklogItem NextItemOf(IBacklogItem item)
        {
            if (item == null)
                return null;
            return GetParent(item) == null ? GetNextParentBacklogItem(item) : GetNextBacklogItem(item);
        }

        /// <summary>
        /// Follows ParentId links through this list and counts steps until a parent is missing,
        /// e.g. 4 -&gt; 2 -&gt; 1 with 1's parent absent gives 2; an unknown id or an item whose
        /// parent is absent gives 0.
        /// </summary>
        public int NumberOfAncestors(int backlogItemId)
        {
            var backlogItem = GetById(backlogItemId);
            if (backlogItem == null)
                return 0;
            var parentItem = GetById(backlogItem.ParentId);
            if (parentItem == null)
                return 0;
            var ancestors = 0;
            while (parentItem != null)
            {
                ancestors += 1;
                parentItem = GetById(parentItem.ParentId);
            }
            return ancestors;
        }

        /// <summary>
        /// Mirror of NextItemOf, moving towards the start of the list.
        /// </summary>
        public IBacklogItem PreviousItemOf(IBacklogItem item)
        {
            if (item == null)
                return null;
            return GetParent(item) == null ? GetPreviousParentBacklogItem(item) : GetPreviousBacklogItem(item);
        }

        /// <summary>
        /// Depth-first pre-order: each child is followed by its whole subtree before the next
        /// child, e.g. parent 1 with children 2 and 3, and 4 under 2, yields 2, 4, 3.
        /// </summary>
        private IEnumerable<IBacklogItem> BuildDescendents(int parentId)
        {
            foreach (var item in GetChildren(parentId))
            {
                yield return item;
                foreach (var child in BuildDescendents(item.Id))
                    yield return child;
            }
        }

        /// <summary>
        /// Empty for an unknown or done item; otherwise the item first, then its not-done
        /// descendants in pre-order. A done descendant is left out, but its own not-done children
        /// are still included.
        /// </summary>
        private IEnumerable<IBacklogItem> GetBacklogItemsToMove(int backlogItemId)
        {
            var backlogItemsFromDisplay = new BacklogItems();
            var backlogItem = GetById(backlogItemId);
            if (backlogItem != null && backlogItem.IsNotDone)
            {
                var descendents = GetDescendents(backlogItemId);
                var notDoneDescendents = descendents.Where(descendent => descendent.IsNotDone).ToList();
                backlogItemsFromDisplay.Add(backlogItem);
                backlogItemsFromDisplay.AddRange(notDoneDescendents);
            }
            return backlogItemsFromDisplay;
        }

        private IBacklogItem GetNextBacklogItem(IBacklogItem item)
        {
            var currentIndex = IndexOf(item);
            if (currentIndex != Count - 1)
            {
                var nextItem = this[currentIndex + 1];
                return nextItem.ParentId == item.ParentId ? nextItem : null;
            }
            return null;
        }

        private IBacklogItem GetNextParentBacklogItem(IBacklogItem item)
        {
            // An item not in the list gives IndexOf -1, so the scan then starts at index 0.
            var index = IndexOf(item) + 1;
            while (index < Count)
            {
                if (GetParent(this[index]) == null)
                    return this[index];
                index++;
            }
            return null;
        }

        private IBacklogItem GetPreviousBacklogItem(IBacklogItem item)
        {
            var currentIndex = IndexOf(item);
            if (currentIndex > 0)
            {
                var previousItem = this[currentIndex - 1];
                return previousItem.ParentId == item.ParentId ? previousItem : null;
            }
            return null;
        }

        private IBacklogItem GetPreviousParentBacklogItem(IBacklogItem item)
        {
            // An item not in the list gives -2 here, so the loop is skipped and null is returned.
            var index = item == null ? Count - 1 : IndexOf(item) - 1;
            while (index >= 0)
            {
                if (GetParent(this[index]) == null)
                    return this[index];
                index--;
            }
            return null;
        }

        /// <summary>
        /// Relies on each item's own HasChildren flag, not on which children are present in this
        /// list.
        /// </summary>
        private BacklogItems FindParentItems()
        {
            return new BacklogItems(this.Where(item => item.HasChildren));
        }

        private BacklogItems FindRootItems()
        {
            return new BacklogItems(this.Where(b => !b.IsChild));
        }

        private BacklogItems FindRootItemsWithChildren()
        {
            // Keeps roots with at least one descendant present in this list.
            return new BacklogItems(RootItems.Where(item => HasDescendant(item.Id)));
        }

        private BacklogItems FindOrphansWithoutDescendants()
        {
            // Orphan means GetParent finds no parent, which covers roots and children whose parent
            // is absent from this list; building this fills the descendant cache for every item.
            return new BacklogItems(this.Where(item => GetParent(item) == null && !HasDescendant(item.Id)));
        }

        /// <summary>
        /// Places a new child one million above the last child in list order, e.g. last Rank
        /// 3000000 gives 4000000; with no children it returns 0, never null. Parent id 0 uses the
        /// last root item.
        /// </summary>
        public long? GetNextChildRankOf(int parentId)
        {
            var children = GetChildren(parentId);
            var child = children.LastOrDefault();
            return (child != null ? Convert.ToInt64(child.Rank + 1000000) : 0);
        }

        /// <summary>
        /// Returns the last rankable child in list order whose id is not excluded, or null when
        /// none remains; a null or empty exclusion list excludes nothing.
        /// </summary>
        public IBacklogItem GetLastRankableChildOf(int parentId, IEnumerable<int> idsToExclude)
        {
            IEnumerable<IBacklogItem> rankableChildren = new BacklogItems();
            if (idsToExclude != null && idsToExclude.Any())
            {
                rankableChildren = GetRankableChildren(parentId).Where(c => !idsToExclude.Contains(c.Id));
            }
            else
            {
                rankableChildren = GetRankableChildren(parentId);
            }

            return rankableChildren.LastOrDefault();
        }

        /// <summary>
        /// Overload by id beside List.Contains(item); matches on Id rather than on item equality.
        /// </summary>
        public bool Contains(int itemId)
        {
            return Exists(x => x.Id == itemId);
        }
    }
}
