using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Settings;

namespace Pelvorix.AldaVio.Models.Context
{
    /// <summary>
    /// Take all values needed to put context for requests.
    /// </summary>
    public interface IApplicationContext
    {
        /// <summary>
        /// Take current moniker with property inside to use the correct setting file.
        /// </summary>
        Moniker CurrentMoniker { get; set; }

        /// <summary>
        /// Take all informations needed to execute all request on the current project.
        /// </summary>
        IProjectContext Project { get; }

        /// <summary>
        /// Take all informations about all filters used to filter items.
        /// </summary>
        IFiltersContext Filters { get; }

        /// <summary>
        /// Take all informations about all favorites for the current project.
        /// </summary>
        IFavoritesContext Favorites { get; }

        /// <summary>
        /// Take the current work item store context.
        /// </summary>
        WorkItemStore WorkItemStore { get; set; }

        /// <summary>
        /// Context of the TFS collection.
        /// </summary>
        TfsTeamProjectCollection TeamProjectCollection { get; set; }

        /// <summary>
        /// Indicates if the given area is favorite for current project.
        /// </summary>
        /// <param name="areaId">Take an area id value.</param>
        /// <returns>True if this is a favorite area.</returns>
        bool IsFavoriteArea(int areaId);

        /// <summary>
        /// Indicates if the given iteration is favorite for current project.
        /// </summary>
        /// <param name="iterationId">Take an iteration</param>
        /// <returns>True if this is a favorite iteration.</returns>
        bool IsFavoriteIteration(int iterationId);
    }
}
