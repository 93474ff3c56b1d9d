using Pelvorix.AldaVio.Projects;

namespace Pelvorix.AldaVio.Repositories
{

    /// <summary>
    /// Domain repository interface.
    /// </summary>
    public interface IProjectRepository
    {
        /// <summary>
        /// Retrieve a project from its id.
        /// </summary>
        /// <param name="projectId">
        /// Work item tracking project id.
        /// </param>
        IProject GetProjectById(int projectId);
    }
}
