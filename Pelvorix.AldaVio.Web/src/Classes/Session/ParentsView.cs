/*
 * Tracks which parent ids are collapsed in a view, kept as a set of ids. Any id not in the set
 * counts as expanded, and adding an id twice has no extra effect.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Web.Classes.Session
{
    public class ParentsView
    {
        private readonly HashSet<int> parentsCollapsed;

        public ParentsView()
        {
            parentsCollapsed = new HashSet<int>();
        }

        public void CollapseAll(BacklogItems backlogItems)
        {
            // Id 0 is added along with every item's id, so after CollapseAll each listed item id
            // and 0 all count as collapsed.
            parentsCollapsed.Add(0);

            foreach (var backlogItem in backlogItems)
            {
                parentsCollapsed.Add(backlogItem.Id);
            }
        }

        public void ExpandAll()
        {
            parentsCollapsed.Clear();
        }

        public bool IsParentCollapsed(int parentId)
        {
            return parentsCollapsed.Contains(parentId);
        }

        public void Toggle(int parentId)
        {
            // Toggle flips the state: an id already in the set is removed, and any other id is
            // added.
            if (parentsCollapsed.Contains(parentId))
            {
                Expand(parentId);
                return;
            }

            Collapse(parentId);
        }

        private void Expand(int parentId)
        {
            parentsCollapsed.Remove(parentId);
        }

        private void Collapse(int parentId)
        {
            parentsCollapsed.Add(parentId);
        }
    }
}
