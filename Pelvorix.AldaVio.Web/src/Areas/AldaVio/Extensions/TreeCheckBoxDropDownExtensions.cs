/*
 * Renders a SelectTreeItem hierarchy as nested lists of checkboxes with labels inside a
 * div.dropdown. CheckBoxTreeType stores an id prefix for the call, then builds the root li. It
 * recurses depth-first through GenerateChildrenCheckBoxMenu and AddChildSelectTreeItemCheck,
 * appending raw tag strings to one TagBuilder. Each checkbox id is the prefix plus the item Id.
 * The label's for attribute repeats that id, so clicking the text toggles the box.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Extensions
{
    public static class TreeCheckBoxDropDownExtensions
    {
        /// <summary>
        /// CheckBoxTreeType sets this at the start of each call, and it is read while that call
        /// renders. Because it is thread-static, requests on other threads keep their own prefix,
        /// and it keeps the last call's value until the next call sets it.
        /// </summary>
        [ThreadStatic]
        private static string _idPrefix;

        public static MvcHtmlString CheckBoxTreeType(this HtmlHelper htmlHelper, string id, string listItemDataAttribute, SelectTreeItem treeItem)
        {
            // For example, id "areaTree" with item Id "7" gives the checkbox id "areaTreeItem-7",
            // so trees rendered with different ids get distinct checkbox ids.
            _idPrefix = id + "Item-";

            TagBuilder containerElement = GenerateDropdownContainer(id);
            SelectTreeItem selectedTreeItem = treeItem.FindSelected() ?? treeItem;
            TagBuilder treeTypeCheckBoxMenu = GenerateTreeTypeCheckBoxMenu(treeItem, listItemDataAttribute);
            // The container holds only the checkbox list, and no toggle anchor is rendered.
            containerElement.InnerHtml = treeTypeCheckBoxMenu.ToString();
            return MvcHtmlString.Create(containerElement.ToString());
        }

        private static TagBuilder GenerateDropdownContainer(string id)
        {
            var containerElement = new TagBuilder("div");
            if (!String.IsNullOrEmpty(id))
                containerElement.MergeAttribute("id", id);
            containerElement.AddCssClass("dropdown");
            return containerElement;
        }


        private static TagBuilder GenerateTreeTypeCheckBoxMenu(SelectTreeItem treeItem, string listItemDataAttribute)
        {
            var menu = new TagBuilder("ul");
            menu.MergeAttribute("role", "menu");
            menu.AddCssClass("checkBoxContainer dropdown-helper-root");
            menu.MergeAttribute("count", Convert.ToString(treeItem.Count));
            // The root's li is left open so that its checkbox, label and nested children fall
            // inside it before the closing tag.
            if (treeItem.Selected)
            {
                menu.InnerHtml += "<li class='checkBox-helper-selected checkBox-helper-firstItem'>";
            }
            else
            {
                menu.InnerHtml += "<li class='checkBox-helper-firstItem'>";
            }

            GenerateCurrentSelectTreeItemHtmlCheckBoxMenu(listItemDataAttribute, treeItem, menu);
            AddChildSelectTreeItemCheck(menu, listItemDataAttribute, treeItem);
            menu.InnerHtml += "</li>";
            return menu;
        }

       
       

        private static void GenerateChildrenCheckBoxMenu(List<SelectTreeItem> children, TagBuilder elContainer,string listItemDataAttribute)
        {
            foreach (var currentItem in children)
            {
                if (currentItem.Selected)
                {
                    elContainer.InnerHtml += "<li class='checkBox-helper-selected'>";
                }
                else
                {
                    elContainer.InnerHtml += "<li>";
                }
                GenerateCurrentSelectTreeItemHtmlCheckBoxMenu(listItemDataAttribute, currentItem, elContainer);
                AddChildSelectTreeItemCheck(elContainer, listItemDataAttribute, currentItem);
                elContainer.InnerHtml += "</li>";
            }
        }

        private static void AddChildSelectTreeItemCheck(TagBuilder elContainer, string listItemDataAttribute,
            SelectTreeItem child)
        {
            if (child.Children.NotEmpty())
            {
                // The nested ul also carries the parent's Id as a class, so the section for a
                // given parent can be selected by that Id.
                elContainer.InnerHtml += "<span class='collapsed sub-checkBox-menu-btn'></span>"
                                         + "<ul class='sub-checkBox-menu-section " + child.Id + "'>";
                GenerateChildrenCheckBoxMenu(child.Children, elContainer, listItemDataAttribute);
                elContainer.InnerHtml += "</ul>";
            }
        }

        private static void GenerateCurrentSelectTreeItemHtmlCheckBoxMenu(string listItemDataAttribute,
            SelectTreeItem currentItem, TagBuilder elContainer)
        {
            // The checkbox comes before its label and carries the attribute-encoded Path in
            // data-path. It has no checked attribute, so selection shows only as the
            // checkBox-helper-selected class on the li.
            elContainer.InnerHtml += "<input type='checkbox' data-path='"+HttpUtility.HtmlAttributeEncode(currentItem.Path)+"' class='sub-checkBox-check' id='" + _idPrefix + currentItem.Id + "' value='" + currentItem.Id + "'>";
            var item = GenerateMenuItemCheckBoxMenu(currentItem.Text, _idPrefix + currentItem.Id,currentItem.Path);
            item.MergeAttribute(listItemDataAttribute, currentItem.Id);
            elContainer.InnerHtml += item;
        }
        private static TagBuilder GenerateMenuItemCheckBoxMenu(string text, string id, string title = null)
        {
            // A label is used instead of an anchor and is tied to the checkbox through for. The
            // title is added only when Path is not null.
            var anchor = new TagBuilder("label");
            anchor.MergeAttribute("tabindex", "-1");
            anchor.MergeAttribute("for", id);
            anchor.MergeAttribute("href", "#");
            if (title != null)
                anchor.MergeAttribute("title", title);
            anchor.SetInnerText(text.Replace("•", string.Empty));
            return anchor;
        }

    }
}
