using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Daos
{
    /// <summary>
    /// Project here is the work item tracking client type, not the application's IProject.
    /// </summary>
    public interface IProjectDao
    {
        /// <summary>
        /// Gets the project with the given id from Team Foundation Server.
        /// </summary>
        /// <returns></returns>
        Project GetProject(int id);

        /// <summary>
        /// Finds all the iterationIds under the project and specific iterationId.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="iterationId">The iteration id.</param>
        /// <returns></returns>
        IEnumerable<int> GetIterationIdsUnder(int projectId, int iterationId);
        string GetCurrentUserFullName();
    }
}
