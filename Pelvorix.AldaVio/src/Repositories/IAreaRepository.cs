using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Models;

namespace Pelvorix.AldaVio.Repositories
{
    /// <summary>
    /// Domain repository interface.
    /// </summary>
    public interface IAreaRepository
    {
        /// <summary>
        /// Retrieve an area from its project and area id.
        /// </summary>
        /// <param name="projectId">
        /// Work item tracking project id.
        /// </param>
        /// <param name="areaId">
        /// Work item tracking area id.
        /// </param>
        Area FindById(int projectId, int areaId);

        /// <summary>
        /// Retrieve a list  of areas with the current project.context.
        /// </summary>
        /// <param name="projectId">
        /// Work item tracking project id.
        /// </param>
        IEnumerable<Area> FindByContext(int projectId);

        /// <summary>
        /// Checks the given area id against the given work item tracking project and returns an
        /// area id to use in its place. Callers should use the returned value rather than the id
        /// they passed in, since the two may differ.
        /// </summary>
        int ValidateArea(Project project, int id);
        /// <summary>
        /// Retrieve the root area with the specified project id.
        /// </summary>
        /// <param name="projectId">Current project id.</param>
        /// <returns>Root area.</returns>
        Area FindRootArea(int projectId);
    }
}
