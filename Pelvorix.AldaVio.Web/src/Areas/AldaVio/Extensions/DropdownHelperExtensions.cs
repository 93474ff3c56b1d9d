/*
 * Renders Bootstrap-style dropdowns and submenus as HTML strings, from flat SelectListItem lists
 * or from a SelectTreeItem hierarchy. Public helpers build a container (a div.dropdown or an
 * li.dropdown-submenu), an optional toggle anchor and a ul menu, then join their rendered markup.
 * Flat menus emit one li and anchor per item, with the item's value in a data attribute named by
 * the caller. Tree menus come from mutual recursion between GenerateChildren and
 * AddChildSelectTreeItem. These append raw li and ul tag strings to one shared TagBuilder, so the
 * nesting depends only on the order of those appends. Bullet characters are stripped from item
 * texts before they are displayed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Extensions
{
    public static class DropdownHelperExtensions
    {
        /// <summary>
        /// The toggle shows the first item marked Selected, and the menu still lists every item,
        /// including that one.
        /// </summary>
        public static MvcHtmlString DropDown(this HtmlHelper htmlHelper, string id, string listItemDataAttribute, List<SelectListItem> items)
        {
            TagBuilder containerElement = GenerateDropdownContainer(id);
            TagBuilder toggleElement = GenerateDropdownToggle(items.FirstOrDefault(i => i.Selected));
            TagBuilder menuElement = GenerateDropdownMenu(items, listItemDataAttribute);
            // Adding a string to a TagBuilder calls its ToString, so the toggle anchor is rendered
            // before the menu. InnerHtml is assigned as raw markup, not encoded.
            containerElement.InnerHtml = toggleElement + menuElement.ToString();
            return MvcHtmlString.Create(containerElement.ToString());
        }

        public static MvcHtmlString DropDownTreeType(this HtmlHelper htmlHelper, string id, string listItemDataAttribute, SelectTreeItem treeItem)
        {
            TagBuilder containerElement = GenerateDropdownContainer(id);
            // When FindSelected returns null, the root itself is shown in the toggle.
            var selectedTreeItem = treeItem.FindSelected() ?? treeItem;
            TagBuilder toggleElement = GenerateTreeTypeDropdownToggle(selectedTreeItem);
            TagBuilder treeTypeDropdownMenu = GenerateTreeTypeDropdownMenu(treeItem, listItemDataAttribute);
            containerElement.InnerHtml = toggleElement + treeTypeDropdownMenu.ToString();
            return MvcHtmlString.Create(containerElement.ToString());
        }

        /// <summary>
        /// Renders only the ul menu, with no container or toggle.
        /// </summary>
        public static MvcHtmlString DropDownMenu(this HtmlHelper htmlHelper, string listItemDataAttribute, List<SelectListItem> items)
        {
            TagBuilder menuElement = GenerateDropdownMenu(items, listItemDataAttribute);
            return MvcHtmlString.Create(menuElement.ToString());
        }

        /// <summary>
        /// Produces an li.dropdown-submenu that holds a text anchor and then a nested menu. An
        /// empty item list yields a single Resources.None entry instead.
        /// </summary>
        public static MvcHtmlString SubMenu(this HtmlHelper htmlHelper, string id, string text, string listItemDataAttribute, List<SelectListItem> items)
        {
            TagBuilder submenuContainerElement = GenerateSubmenuContainer(id);
            TagBuilder toggleElement = GenerateMenuItem(text);
            TagBuilder submenuElement = GenerateSubmenu(items, listItemDataAttribute);
            submenuContainerElement.InnerHtml = toggleElement + submenuElement.ToString();
            return MvcHtmlString.Create(submenuContainerElement.ToString());
        }


        /// <summary>
        /// Has the same submenu shape as SubMenu, but the nested list is the full tree menu of
        /// treeitem, with the root included.
        /// </summary>
        public static MvcHtmlString SubTreeTypeDropDown(this HtmlHelper htmlHelper, string id, string text, string listItemDataAttribute, SelectTreeItem treeitem)
        {
            TagBuilder submenuContainerElement = GenerateSubmenuContainer(id);
            TagBuilder toggleElement = GenerateMenuItem(text);
            TagBuilder submenuElement = GenerateTreeTypeDropdownMenu(treeitem, listItemDataAttribute);
            submenuContainerElement.InnerHtml = toggleElement + submenuElement.ToString();
            return MvcHtmlString.Create(submenuContainerElement.ToString());
        }
        /// <summary>
        /// The nested menu holds only a disabled item that shows Resources.Loading, and no items
        /// are passed in.
        /// </summary>
        public static MvcHtmlString AsyncSubMenu(this HtmlHelper htmlHelper, string id, string text, string listItemDataAttribute)
        {
            TagBuilder submenuContainerElement = GenerateSubmenuContainer(id);
            TagBuilder toggleElement = GenerateMenuItem(text);
            TagBuilder submenuElement = GenerateAsyncSubmenu();
            submenuContainerElement.InnerHtml = toggleElement + submenuElement.ToString();
            return MvcHtmlString.Create(submenuContainerElement.ToString());
        }

        private static TagBuilder GenerateDropdownContainer(string id)
        {
            var containerElement = new TagBuilder("div");
            // A null or empty id leaves out the id attribute.
            if (!String.IsNullOrEmpty(id))
                containerElement.MergeAttribute("id", id);
            containerElement.AddCssClass("dropdown");

            return containerElement;
        }

        private static TagBuilder GenerateSubmenuContainer(string id)
        {
            var containerElement = new TagBuilder("li");
            // Unlike the dropdown container, this merges the id without checking for null or
            // empty.
            containerElement.MergeAttribute("id", id);
            containerElement.AddCssClass("dropdown-submenu");

            return containerElement;
        }

        private static TagBuilder GenerateDropdownToggle(SelectListItem selectedItem)
        {
            var toggle = new TagBuilder("a");

            // With no selection, the text falls back to Resources.Select, which is not
            // bullet-stripped, and the value is empty.
            string selectedText = selectedItem == null ? Resources.Select : selectedItem.Text.Replace("•", string.Empty);
            string selectedValue = selectedItem == null ? string.Empty : selectedItem.Value;


            // data-selectedvalue carries the current value in the markup. data-toggle="dropdown"
            // marks the anchor as a Bootstrap dropdown toggle.
            toggle.MergeAttribute("data-selectedvalue", selectedValue);
            toggle.MergeAttribute("data-target", "#");
            toggle.MergeAttribute("data-toggle", "dropdown");

            // SetInnerText HTML-encodes the text and replaces the anchor content, so it must run
            // before the icon span is appended.
            toggle.SetInnerText(selectedText);

            var icon = new TagBuilder("span");
            icon.AddCssClass("icon");
            icon.AddCssClass("icon-drop");
            icon.AddCssClass("more");

            toggle.InnerHtml += icon;

            return toggle;
        }

        private static TagBuilder GenerateTreeTypeDropdownToggle(SelectTreeItem selectedItem)
        {
            var toggle = new TagBuilder("a");
            
            string selectedText = selectedItem == null ? Resources.Select : selectedItem.Text.Replace("•", string.Empty);
            // For tree items, the Id serves as the selected value.
            string selectedValue = selectedItem == null ? string.Empty : selectedItem.Id;


            toggle.MergeAttribute("data-selectedvalue", selectedValue);
            toggle.MergeAttribute("data-target", "#");
            
            // A non-null Path becomes the title, an empty Path is replaced by the stripped Text,
            // and a null Path adds no title. For example, Path "" with Text "•Root" gives the
            // title "Root".
            var titleText = selectedItem.Path;
            if (selectedItem.Path == "")
            {
                titleText = selectedItem.Text.Replace("•", string.Empty);
            }

            if (selectedItem.Path != null)
                toggle.MergeAttribute("title", titleText);

            toggle.MergeAttribute("data-toggle", "dropdown");

            toggle.SetInnerText(selectedText);

            var icon = new TagBuilder("span");
            icon.AddCssClass("icon");
            icon.AddCssClass("icon-drop");
            icon.AddCssClass("more");

            toggle.InnerHtml += icon;

            return toggle;
        }

        private static TagBuilder GenerateDropdownMenu(List<SelectListItem> items, string listItemDataAttribute)
        {
            var menu = new TagBuilder("ul");
            menu.MergeAttribute("role", "menu");
            menu.AddCssClass("dropdown-menu");

            // An empty list yields an empty ul, unlike GenerateSubmenu.
            foreach (SelectListItem item in items)
            {
                var subitem = new TagBuilder("li");
                TagBuilder itemAnchor = GenerateMenuItem(item.Text);
                // The caller chooses which attribute name carries item.Value on each anchor.
                itemAnchor.MergeAttribute(listItemDataAttribute, item.Value);
                subitem.InnerHtml = itemAnchor.ToString();
                menu.InnerHtml += subitem.ToString();
            }

            return menu;
        }

        private static TagBuilder GenerateTreeTypeDropdownMenu(SelectTreeItem treeItem, string listItemDataAttribute)
        {
            var menu = new TagBuilder("ul");
            menu.MergeAttribute("role", "menu");
            menu.AddCssClass("dropdown-menu dropdown-helper-root");
            // The root's Count is exposed as a count attribute on the ul.
            menu.MergeAttribute("count", Convert.ToString(treeItem.Count));
            // The root becomes the first li, flagged dropdown-helper-firstItem and, when selected,
            // dropdown-helper-selected. The tag is left open so that the root anchor and its
            // nested child list land inside it before the closing li is appended.
            if (treeItem.Selected)
            {
                menu.InnerHtml += "<li class='dropdown-helper-selected dropdown-helper-firstItem '>";
            }
            else
            {
                menu.InnerHtml += "<li class='dropdown-helper-firstItem '>";
            }

            GenerateCurrentSelectTreeItemHtml(listItemDataAttribute, treeItem, menu);
            AddChildSelectTreeItem(menu, listItemDataAttribute, treeItem);
            menu.InnerHtml += "</li>";
            return menu;
        }

       

        /// <summary>
        /// Works depth-first: each child opens an li, appends its anchor, recurses through
        /// AddChildSelectTreeItem for its own children, then closes the li. For root A with child
        /// B, where B has child C, the output is A's anchor, a ul, an li with B's anchor, a ul, an
        /// li with C's anchor, then the closing tags in reverse order.
        /// </summary>
        private static void GenerateChildren(List<SelectTreeItem> itemsChildren, TagBuilder elContainer,string listItemDataAttribute)
        {
            foreach (var currentItem in itemsChildren)
            {
                if (currentItem.Selected)
                {
                    elContainer.InnerHtml += "<li class='dropdown-helper-selected'>";
                }
                else
                {
                    elContainer.InnerHtml += "<li>";
                }
                GenerateCurrentSelectTreeItemHtml(listItemDataAttribute, currentItem, elContainer);
                AddChildSelectTreeItem(elContainer, listItemDataAttribute, currentItem);
                elContainer.InnerHtml += "</li>";
            }
        }

        /// <summary>
        /// Only items with children get a collapsed toggle span and a nested
        /// ul.sub-dropdown-menu-section. Leaves end right after their anchor.
        /// </summary>
        private static void AddChildSelectTreeItem(TagBuilder elContainer, string listItemDataAttribute,
            SelectTreeItem child)
        {
            if (child.Children.NotEmpty())
            {
                elContainer.InnerHtml += "<span class='collapsed sub-dropdown-menu-btn'></span><ul class='sub-dropdown-menu-section'>";
                GenerateChildren(child.Children, elContainer, listItemDataAttribute);
                elContainer.InnerHtml += "</ul>";
            }
        }

        private static void GenerateCurrentSelectTreeItemHtml(string listItemDataAttribute,
            SelectTreeItem currentItem, TagBuilder elContainer)
        {
            // The item's Path becomes the anchor title when it is not null, and its Id goes into
            // the data attribute named by the caller. Appending the TagBuilder to InnerHtml
            // renders it to a string.
            TagBuilder item = GenerateMenuItem(currentItem.Text, currentItem.Path);
            item.MergeAttribute(listItemDataAttribute, currentItem.Id);
            elContainer.InnerHtml += item;
        }

        private static TagBuilder GenerateSubmenu(ICollection<SelectListItem> items, string listItemDataAttribute)
        {
            var submenu = new TagBuilder("ul");
            submenu.AddCssClass("dropdown-menu");

            // An empty collection renders one Resources.None entry with no data attribute and
            // returns early.
            if (items.Count == 0)
            {
                var subitem = new TagBuilder("li");
                TagBuilder itemAnchor = GenerateMenuItem(Resources.None);
                subitem.InnerHtml = itemAnchor.ToString();
                submenu.InnerHtml += subitem.ToString();
                return submenu;
            }

            foreach (SelectListItem item in items)
            {
                var subitem = new TagBuilder("li");
                TagBuilder itemAnchor = GenerateMenuItem(item.Text);
                itemAnchor.MergeAttribute(listItemDataAttribute, item.Value);
                subitem.InnerHtml = itemAnchor.ToString();
                submenu.InnerHtml += subitem.ToString();
            }

            return submenu;
        }

        private static TagBuilder GenerateAsyncSubmenu()
        {
            var submenu = new TagBuilder("ul");
            submenu.AddCssClass("dropdown-menu");

            string loadingText = Resources.Loading;
            var subitem = new TagBuilder("li");
            // The li is given the disabled class, and its anchor carries no data attribute.
            subitem.AddCssClass("disabled");
            TagBuilder itemAnchor = GenerateMenuItem(loadingText);
            subitem.InnerHtml = itemAnchor.ToString();
            submenu.InnerHtml += subitem.ToString();

            return submenu;
        }

        private static TagBuilder GenerateMenuItem(string text, string title = null)
        {
            var anchor = new TagBuilder("a");
            // The title is added only when it is not null, so an empty string still yields an
            // empty title attribute.
            anchor.MergeAttribute("tabindex", "-1");
            anchor.MergeAttribute("href", "#");
            if (title != null)
                anchor.MergeAttribute("title", title);
            // Bullets are removed, and SetInnerText HTML-encodes the remaining text.
            anchor.SetInnerText(text.Replace("•", string.Empty));
            return anchor;
        }
    }
}
