using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Projects;

namespace Pelvorix.AldaVio.Repositories
{
    /// <summary>
    /// Domain repository interface.
    /// </summary>
    public interface IBacklogRepository
    {
        /// <summary>
        /// Retrieve the root backlog.
        /// </summary>
        /// <remarks>
        /// <paramref name="project"/>.Id can not be null.
        /// </remarks>
        /// <returns>
        /// A backlog root item.
        /// </returns>
        Backlog GetRootBacklog(IProject project);

        /// <summary>
        /// Retrieve the backlog from a specific project.
        /// </summary>
        /// <param name="backlogId"> Work item tracking project id.</param>
        /// <returns>
        /// Backlog element.
        /// </returns>
        Backlog GetBacklog(IProject project, int backlogId);

        /// <summary>
        /// Retrieve all backlogs from a specific project.
        /// </summary>
        /// <returns>
        /// List of Backlog elements.
        /// </returns>
        List<Backlog> GetBacklogs(IProject project);

        /// <summary>
        /// Tells whether the iteration with the given id lies under the node with id rootId in the
        /// given work item tracking project. The check takes the client Project type, not IProject,
        /// so callers holding only an IProject must first resolve the work item tracking project.
        /// </summary>
        bool ExistsUnder(Project project, int rootId, int iterationId);

        /// <summary>
        /// Retrieve the Ancestor backlog of a given backlog at a given level
        /// </summary>
        /// <remarks>
        /// BacklogLevel of Requirement is Level 0
        /// BacklogLevel of Parent is Level 1
        /// etc
        /// </remarks>
        /// <param name="backlog">Where to start recursing</param>
        Backlog GetAncestorAt(IProject project, Backlog backlog, int level);
    }
}
