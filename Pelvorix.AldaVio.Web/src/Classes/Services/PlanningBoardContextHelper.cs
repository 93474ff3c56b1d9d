/*
 * Favorite iterations and areas are stored the other way round: UserSettings keeps lists of
 * excluded ids. Adding a favorite removes its id from the list, removing a favorite adds it, and
 * marking all as favorites clears the list. Each method reads the list, changes it and assigns it
 * back. The iteration and area methods mirror each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Web.Classes.Session;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.Classes.Services
{
    public class PlanningBoardContextHelper : IPlanningBoardContextHelper
    {
        private readonly IUserContext userContext;

        public PlanningBoardContextHelper(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        public void SelectTab(string tab)
        {
            // Parsing ignores case, so "details" matches a member named Details. A name that is
            // not a SidePanelTab member makes Enum.Parse throw ArgumentException.
            userContext.View.SelectedTab = (SidePanelTab) Enum.Parse(typeof (SidePanelTab), tab, true);
        }

        public void AddFavoriteIteration(int id)
        {
            var excludedIterations = userContext.UserSettings.ExcludedFavoriteIterations;

            // An id that is not excluded is already a favorite. The list is then left unchanged,
            // but it is still assigned back.
            if (excludedIterations.Contains(id))
            {
                excludedIterations.Remove(id);
            }

            userContext.UserSettings.ExcludedFavoriteIterations = excludedIterations;
        }

        public void MarkAllIterationsAsFavorites()
        {
            var excludedIterations = userContext.UserSettings.ExcludedFavoriteIterations;
            // An empty exclusion list makes every iteration a favorite.
            excludedIterations.Clear();
            userContext.UserSettings.ExcludedFavoriteIterations = excludedIterations;
        }

        public void RemoveFavoriteIteration(int id)
        {
            var excludedIterations = userContext.UserSettings.ExcludedFavoriteIterations;

            // The early return skips the write-back and keeps the id from being added twice.
            if (excludedIterations.Contains(id))
            {
                return;
            }

            excludedIterations.Add(id);
            userContext.UserSettings.ExcludedFavoriteIterations = excludedIterations;
        }

        public void RemoveFavoriteIterations(IEnumerable<int> ids)
        {
            var excludedIterations = userContext.UserSettings.ExcludedFavoriteIterations;

            // Where is evaluated lazily, as each id is pulled, after any earlier Add. So ids [5,5]
            // with 5 not yet excluded adds 5 only once.
            foreach (var id in ids.Where(id => !excludedIterations.Contains(id)))
            {
                excludedIterations.Add(id);
            }

            userContext.UserSettings.ExcludedFavoriteIterations = excludedIterations;
        }

        public void AddFavoriteArea(int id)
        {
            var excludedAreas = userContext.UserSettings.ExcludedFavoriteAreas;

            // Same as AddFavoriteIteration, but for the area exclusion list.
            if (excludedAreas.Contains(id))
            {
                excludedAreas.Remove(id);
            }

            userContext.UserSettings.ExcludedFavoriteAreas = excludedAreas;
        }

        public void MarkAllAreasAsFavorites()
        {
            var excludedAreas = userContext.UserSettings.ExcludedFavoriteAreas;
            // An empty list makes every area a favorite.
            excludedAreas.Clear();
            userContext.UserSettings.ExcludedFavoriteAreas = excludedAreas;
        }

        public void RemoveFavoriteArea(int id)
        {
            var excludedAreas = userContext.UserSettings.ExcludedFavoriteAreas;

            // An area that is already excluded returns early and is not added again.
            if (excludedAreas.Contains(id))
            {
                return;
            }

            excludedAreas.Add(id);
            userContext.UserSettings.ExcludedFavoriteAreas = excludedAreas;
        }

        public void RemoveFavoriteAreas(IEnumerable<int> ids)
        {
            var excludedAreas = userContext.UserSettings.ExcludedFavoriteAreas;

            // As with iterations, the lazy filter also skips duplicate ids within the input.
            foreach (var id in ids.Where(id => !excludedAreas.Contains(id)))
            {
                excludedAreas.Add(id);
            }

            userContext.UserSettings.ExcludedFavoriteAreas = excludedAreas;
        }
    }
}
