using System.Collections.Generic;

namespace Pelvorix.AldaVio.Models.Context
{
    /// <summary>
    /// Context interface holding informations about favorites in use in the current project.
    /// </summary>
    public interface IFavoritesContext
    {
        /// <summary>
        /// Whether every area is shown rather than only the favorite areas.
        /// </summary>
        bool ViewAllAreas { get; set; }

        /// <summary>
        /// Whether every iteration is shown rather than only the favorite iterations.
        /// </summary>
        bool ViewAllIterations { get; set; }

        /// <summary>
        /// Ids of favorite areas left out of the current view.
        /// </summary>
        List<int> ExcludedFavoriteAreas { get; }

        /// <summary>
        /// Ids of favorite iterations left out of the current view.
        /// </summary>
        List<int> ExcludedFavoriteIterations { get; }
    }
}
