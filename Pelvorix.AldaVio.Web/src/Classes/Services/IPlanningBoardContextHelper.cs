using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Classes.Services
{
    /// <summary>
    /// The area's planning board helper, with the favourite iterations and areas of the older
    /// planning board.
    /// </summary>
    public interface IPlanningBoardContextHelper : Areas.AldaVio.Code.Services.IPlanningBoardContextHelper
    {
        void AddFavoriteIteration(int id);

        void MarkAllIterationsAsFavorites();

        void RemoveFavoriteIterations(IEnumerable<int> ids);

        void AddFavoriteArea(int id);

        void RemoveFavoriteArea(int id);

        void RemoveFavoriteAreas(IEnumerable<int> ids);
    }
}
