/*
 * Resolves backlogs for the current project taken from the application context and leaves the
 * loading to the backlog repository. The project's own ID stands for its root backlog.
 * VerifyCurrentBacklog checks the iteration stored in the context. It falls back to the root
 * backlog's ID when that iteration is hidden by favorites filtering or is not found under the
 * root.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Models;
using Pelvorix.AldaVio.Models.Context;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Repositories;

namespace Pelvorix.AldaVio.Services
{
    public class BacklogService : IBacklogService
    {
        private readonly IBacklogRepository backlogRepository;
        private readonly IApplicationContext applicationContext;

        public BacklogService(IApplicationContext applicationContext, IBacklogRepository backlogRepository)
        {
            this.backlogRepository = backlogRepository;
            this.applicationContext = applicationContext;
        }

        public Backlog GetBacklog(int backlogId)
        {
            IProject currentProject = applicationContext.Project.CurrentProject;
            // A backlog ID equal to the project ID selects the root backlog instead of a lookup by
            // ID.
            if (backlogId == currentProject.Id)
            {
                return backlogRepository.GetRootBacklog(currentProject);
            }
            return backlogRepository.GetBacklog(currentProject, backlogId);
        }

        /// <summary>
        /// Returns the stored iteration if it is the root, or if it is both visible and under the
        /// root; otherwise it returns the root's ID. The existence check uses the project argument,
        /// while the root comes from the context's current project.
        /// </summary>
        public int VerifyCurrentBacklog(Project project)
        {
            IProject currentProject = applicationContext.Project.CurrentProject;
            var backlogId = applicationContext.Project.IterationId;
            var rootBacklog = backlogRepository.GetRootBacklog(currentProject);
            if (rootBacklog.Id == backlogId)
            {
                return backlogId;
            }
            if (IsHidden(backlogId))
            {
                return rootBacklog.Id;
            }
            if (backlogRepository.ExistsUnder(project, rootBacklog.Id, backlogId))
            {
                return backlogId;
            }
            else
            {
                return rootBacklog.Id;
            }
        }

        /// <summary>
        /// An iteration counts as hidden only when viewing all iterations is off and it is not a
        /// favorite.
        /// </summary>
        private bool IsHidden(int iterationId)
        {
            if (applicationContext.Favorites.ViewAllIterations)
            {
                return false;
            }
            return (applicationContext.IsFavoriteIteration(iterationId) == false);
        }
    }
}
