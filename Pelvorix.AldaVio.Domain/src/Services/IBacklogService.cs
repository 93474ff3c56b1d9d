using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services
{
    /// <summary>
    /// Backlog service interface.
    /// </summary>
    public interface IBacklogService
    {
        /// <summary>
        /// Gets the backlog.
        /// </summary>
        /// <param name="backlogId">The backlog id.</param>
        /// <returns>The backlog.</returns>
        Backlog GetBacklog(int backlogId);

        /// <summary>
        /// Verify the backlog passed as parameter.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="iterationId">The id that could be either a root backlog or a non-root backlog.</param>
        /// <returns>The backlog id.</returns>
        int VerifyBacklog(IProject project, int iterationId);

        /// <summary>
        /// Verify the backlog passed as parameter.
        /// </summary>
        /// <param name="projectName">Project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <param name="iterationId">The id that could be either a root backlog or a non-root backlog.</param>
        /// <returns>The backlog id.</returns>
        int VerifyBacklog(string projectName, string teamId, bool ignoreTeamClassification, int iterationId);
    }
}
