/*
 * Looks up backlogs for the current or a named project and checks that a requested iteration id
 * refers to a real backlog. The public VerifyBacklog overloads resolve the project, then share one
 * private check that accepts the root backlog's id or any id the repository can find, and
 * otherwise falls back to the root.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;

namespace Pelvorix.AldaVio.Domain.Services
{
    public class BacklogService : IBacklogService
    {
        private readonly IBacklogRepository _backlogRepository;
        private readonly IApplicationContext _applicationContext;
        private readonly IProjectRepository _projectRepository;

        public BacklogService(IApplicationContext applicationContext, IBacklogRepository backlogRepository, IProjectRepository projectRepository)
        {
            _backlogRepository = backlogRepository;
            _projectRepository = projectRepository;
            _applicationContext = applicationContext;
        }

        public Backlog GetBacklog(int backlogId)
        {
            IProject project = _applicationContext.Project.CurrentProject;
            return _backlogRepository.GetBacklog(project, backlogId);
        }

        /// <summary>
        /// Uses an empty team id and keeps team classification.
        /// </summary>
        public int VerifyBacklog(IProject project, int iterationId)
        {
            return VerifyBacklog(project, string.Empty, false, iterationId);
        }

        public int VerifyBacklog(string projectName, string teamId, bool ignoreTeamClassification, int iterationId)
        {
            IProject project = _projectRepository.GetProject(projectName, teamId);
            return VerifyBacklog(project, teamId, ignoreTeamClassification, iterationId);
        }

        /// <summary>
        /// Example: with root id 10, a request for 10 returns 10; a request for 42 returns 42 if
        /// the repository finds that backlog, and otherwise returns 10.
        /// </summary>
        private int VerifyBacklog(IProject project, string teamId, bool ignoreTeamClassification, int iterationId)
        {
            Backlog rootBacklog = _backlogRepository.GetRootBacklog(project, teamId);

            // The root is checked first, so the root id is returned without a second repository
            // lookup.
            if (rootBacklog.Id == iterationId)
                return iterationId;
            else if (_backlogRepository.GetBacklog(project, teamId, ignoreTeamClassification, iterationId) == null)
                return rootBacklog.Id;

            return iterationId;
        }
    }
}
