/*
 * Defines two toolbar menu items. PrintMenu opens print.aspx in a new browser window, carrying
 * over the given query string. CardsPerPageMenu builds a submenu with fixed counts of 25, 50, 100
 * and 200, an extra MenuItem(true) entry and a "view all" choice that uses int.MaxValue. It puts a
 * tick image on whichever entry equals the user's current CardsPerPage setting. Every child
 * entry's action calls the client-side TaskBoard.changeCardsPerPageCount with its count.
 */
using Microsoft.TeamFoundation.WebAccess.Controls;
using System;

namespace Pelvorix.AldaVio.Web.Classes.Menus
{
    public class PrintMenu : MenuItem
    {
        public PrintMenu(string queryString)
        {            
            CreateMenu(queryString);             
        }

        private void CreateMenu(string queryString)
        {
            Id = Domain.Properties.Resources.Print;
            Text = Domain.Properties.Resources.Print;
            ImageUrl = "~/Resources/Images/printer.gif";
            // The query string is placed verbatim after "print.aspx?" inside the window.open call.
            Action = string.Format("window.open('print.aspx?{0}', '','status=1,toolbar=1');", queryString);
        }
    }

    public class CardsPerPageMenu : Microsoft.TeamFoundation.WebAccess.Controls.MenuItem
    {
        private readonly IUserContext userContext;

        /// <summary>
        /// The user context must be set before CreateMenu runs, because the child items read the
        /// current setting while they are built.
        /// </summary>
        public CardsPerPageMenu(IUserContext userContext)
        {
            this.userContext = userContext;
            CreateMenu();
        }

        private void CreateMenu()
        {
            Id = "CardsPerPage";
            Text = Domain.Properties.Resources.CardsPerPage;
            ChildItems.Add(CreateCountMenuItem(25));
            ChildItems.Add(CreateCountMenuItem(50));
            ChildItems.Add(CreateCountMenuItem(100));
            ChildItems.Add(CreateCountMenuItem(200));
            ChildItems.Add(new MenuItem(true));
            ChildItems.Add(CreateViewAllNoneMenuItem());
        }

        /// <summary>
        /// For a count of 50 this gives the Id "50CardsPerPage" and the action
        /// "TaskBoard.changeCardsPerPageCount(50);". It is ticked only when the setting is exactly
        /// 50, so a setting such as 75 ticks no entry.
        /// </summary>
        private MenuItem CreateCountMenuItem(int count)
        {
            return new MenuItem()
            {
                Id = count + "CardsPerPage",
                Text = count.ToString(),
                ImageUrl = userContext.UserSettings.CardsPerPage == count ? "~/Resources/Images/tick.gif" : string.Empty,
                Action = String.Format("TaskBoard.changeCardsPerPageCount({0});", count)
            };
        }

        /// <summary>
        /// int.MaxValue stands for "show all", and it is sent to the client as its full decimal
        /// value.
        /// </summary>
        private MenuItem CreateViewAllNoneMenuItem()
        {
            return new MenuItem()
            {
                Id = "ViewAllCards",
                Text = Domain.Properties.Resources.ViewAllCards,
                ImageUrl = userContext.UserSettings.CardsPerPage == int.MaxValue ? "~/Resources/Images/tick.gif" : string.Empty,
                Action = String.Format("TaskBoard.changeCardsPerPageCount({0});", int.MaxValue)
            };
        }
    }
}
