using System;
using Microsoft.TeamFoundation.WebAccess.Controls;

namespace Pelvorix.AldaVio.Web.Classes.Menus
{
    /// <summary>
    /// Chooses how many cards a stack of the planning board holds; the current count is ticked.
    /// </summary>
    public class CardsPerStackMenu : MenuItem
    {
        private readonly IUserContext userContext;

        public CardsPerStackMenu(IUserContext userContext)
        {
            this.userContext = userContext;
            Id = "CardsPerStack";
            Text = Domain.Properties.Resources.CardsPerStack;
            // These are the only counts offered; a stored setting outside them leaves no item
            // ticked.
            foreach (int count in new[] { 10, 25, 50, 100 })
                ChildItems.Add(CreateCountMenuItem(count));
        }

        private MenuItem CreateCountMenuItem(int count)
        {
            // Ids like "25CardsPerStack" stay unique per count; the action runs client script,
            // e.g. "Cards.changeCardsPerStackCount(25);".
            return new MenuItem
            {
                Id = count + "CardsPerStack",
                Text = count.ToString(),
                ImageUrl = userContext.UserSettings.CardsPerStack == count ? "~/Resources/Images/tick.gif" : string.Empty,
                Action = String.Format("Cards.changeCardsPerStackCount({0});", count)
            };
        }
    }
}
