/*
 * A node in a selectable tree, with a recursive node count, a search for the selected node, and
 * conversion to an MVC SelectListItem.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models
{
    public class SelectTreeItem
    {
        public SelectTreeItem()
        {
        }

        public bool Selected { get; set; }

        public string Text { get; set; }

        public string Id { get; set; }

        public int TreeLevel { get; set; }
        public string Path { get; set; }

        public List<SelectTreeItem> Children { get; set; }

        public int ItemLevel { get; set; }

        public int Count
        {
            get
            {
                var count = 1;
                // Children must not be null, so a leaf needs an empty list; a null list throws
                // here and in FindSelected. A root with two leaf children counts 1 + 1 + 1 = 3.
                foreach(var child in Children)
                {
                    count += child.Count;
                }
                return count;
            }
        }

        public SelectTreeItem FindSelected()
        {
            // The search is depth-first and checks each node before its children, so a selected
            // parent wins over its descendants. Otherwise the first selected node in child order
            // is returned, or null if none is selected.
            if (Selected) return this;

            foreach(var child in Children)
            {
                var selected = child.FindSelected();
                if (selected != null) return selected;
            }

            return null;
        }

        public SelectListItem ToSelectListItem() => new SelectListItem { Text = Text, Value = Id, Selected = Selected };
    }
}
