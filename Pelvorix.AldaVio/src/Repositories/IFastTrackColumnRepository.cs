using System.Collections.Generic;
using Pelvorix.AldaVio.Models;

namespace Pelvorix.AldaVio.Repositories
{
    /// <summary>
    /// Repository of the fast track columns. Save takes the whole column list and GetAll returns a
    /// list, so the columns are handled as one set.
    /// </summary>
    public interface IFastTrackColumnRepository
    {
        /// <summary>
        /// Retrieve all fast track columns.
        /// </summary>
        /// <returns> 
        /// List of columns.
        /// </returns>
        List<FastTrackColumn> GetAll();

        /// <summary>
        /// Save all columns.
        /// </summary>
        /// <param name="columns">
        /// List of columns to save.
        /// </param>
        void Save(List<FastTrackColumn> columns);
    }
}
