/*
 * Builds the "Cards" menu. The select-all and unselect-all items and their separator appear only
 * when the view can write. The collapse-all and expand-all items, another separator and a
 * cards-per-stack submenu always appear. The menu is built once in the constructor from the
 * userContext state at that moment.
 */
using Microsoft.TeamFoundation.WebAccess.Controls;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Web.Classes.Menus
{
    public class CardsMenu : MenuItem
    {
        private readonly IUserContext userContext;

        public CardsMenu(IUserContext userContext)
        {
            this.userContext = userContext;
            // The field has to be assigned before CreateMenu runs, because CreateMenu reads
            // userContext.View.
            CreateMenu();
        }

        private void CreateMenu()
        {
            Id = "Cards";
            Text = Resources.Cards;

            // For a view that cannot write, the menu starts directly with Collapse all, with no
            // leading separator.
            if (userContext.View.CanWrite)
            {
                ChildItems.Add(CreateSelectAllMenuItem());
                ChildItems.Add(CreateSelectNoneMenuItem());
                ChildItems.Add(CreateSeparatorMenuItem());
            }

            ChildItems.Add(CreateCollapseAllMenuItem());
            ChildItems.Add(CreateExpandAllMenuItem());
            ChildItems.Add(CreateSeparatorMenuItem());
            ChildItems.Add(new CardsPerStackMenu(userContext));
        }

        /// <summary>
        /// Each call returns a new instance, which is then placed between item groups.
        /// </summary>
        private static MenuItem CreateSeparatorMenuItem()
        {
            return new MenuItem(true);
        }

        private static MenuItem CreateSelectAllMenuItem()
        {
            // Action holds client-side script that calls a Cards object in the page. Renaming
            // those script functions would leave these items doing nothing.
            return new MenuItem
                       {
                           Id = "SelectAll", Text = Resources.SelectAll, Action = "Cards.selectAll();"
                       };
        }

        private static MenuItem CreateSelectNoneMenuItem()
        {
            return new MenuItem
                       {
                           Id = "SelectNone", Text = Resources.UnselectAll, Action = "Cards.unselectAll();"
                       };
        }

        private static MenuItem CreateCollapseAllMenuItem()
        {
            return new MenuItem
                       {
                           Id = "CollapseAll", Text = Resources.CollapseAll, Action = "Cards.collapseAll();"
                       };
        }

        private static MenuItem CreateExpandAllMenuItem()
        {
            return new MenuItem
                       {
                           Id = "ExpandAll", Text = Resources.ExpandAll, Action = "Cards.expandAll();"
                       };
        }
    }
}
