using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Models;

namespace Pelvorix.AldaVio.Services
{
    /// <summary>
    /// Service that deals with backlogs.
    /// </summary>
    public interface IBacklogService
    {
        /// <summary>
        /// Retrieve a backlog from its id.
        /// </summary>
        /// <remarks>
        /// This id is Backlog.Id and not work-item id (also named tfs id)
        /// </remarks>
        Backlog GetBacklog(int backlogId);

        /// <summary>
        /// Verify if the user context is pointing to an actual backlog.
        /// </summary>
        int VerifyCurrentBacklog(Project project);
    }
}
