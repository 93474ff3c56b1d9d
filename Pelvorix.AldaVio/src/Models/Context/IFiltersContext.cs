using System.Collections.Generic;

namespace Pelvorix.AldaVio.Models.Context
{
    /// <summary>
    /// Take a holder for all current value used in the application.
    /// </summary>
    public interface IFiltersContext
    {
        /// <summary>
        /// Retrieve all current filter in use.
        /// </summary>
        /// <returns>
        /// A list of system name for fields used as filter.
        /// </returns>
        List<string> GetCurrentFilters();

        /// <summary>
        /// Change the current filters in use.
        /// </summary>
        /// <param name="filters">
        /// A ordered list of system name of fields used as filters.
        /// </param>
        void SetCurrentFilters(List<string> filters);

        /// <summary>
        /// Take all types that should be ignored by the application when removing a work item type.
        /// </summary>
        List<string> GetExcludedWorkItemTypes();
    }
}
