using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services;
using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;
using ITeamConfigurationService = Pelvorix.AldaVio.Domain.Services.Team.ITeamConfigurationService;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    /// <summary>
    /// Turns the iteration nodes that a team works in into backlogs with their dates, and their
    /// details where asked for. Without a team id the active team of the context is used.
    /// </summary>
    public class BacklogRepository : IBacklogRepository
    {
        private readonly IProjectDao projectDao;
        private readonly IApplicationContext applicationContext;
        private readonly ITeamConfigurationService teamConfigurationService;
        private readonly IIterationDatesService iterationDatesService;
        private readonly IIterationDetailsRepository iterationDetailsRepository;
        private readonly IProjectRepository projectRepository;

        public BacklogRepository(IProjectDao projectDao, IApplicationContext applicationContext, ITeamConfigurationService teamConfigurationService, IIterationDatesService iterationDatesService, IIterationDetailsRepository iterationDetailsRepository, IProjectRepository projectRepository)
        {
            this.projectRepository = projectRepository;
            this.projectDao = projectDao;
            this.applicationContext = applicationContext;
            this.teamConfigurationService = teamConfigurationService;
            this.iterationDatesService = iterationDatesService;
            this.iterationDetailsRepository = iterationDetailsRepository;
        }

        /// <summary>
        /// Read on every call, so a change of the context's active team shows on the next call.
        /// </summary>
        private string ActiveTeam
        {
            get { return applicationContext.Project.ActiveTeam; }
        }

        public Backlog GetRootBacklog(IProject project)
        {
            return GetRootBacklog(project, ActiveTeam, false);
        }

        public Backlog GetRootBacklog(IProject project, string teamId)
        {
            return GetRootBacklog(project, teamId, false);
        }

        public Backlog GetRootBacklog(IProject project, bool includeDetails)
        {
            return GetRootBacklog(project, ActiveTeam, includeDetails);
        }

        /// <summary>
        /// The team's backlog iteration, or the project's root when the team has none.
        /// </summary>
        public Backlog GetRootBacklog(IProject project, string teamId, bool includeDetails)
        {
            // The project is fetched again on each call. The team's root node decides the result;
            // a null node falls back to the project's own root backlog.
            var tfsProject = projectDao.GetProject(project.Id);
            var rootNode = teamConfigurationService.FindTeamRootIteration(tfsProject, teamId);
            var backlog = rootNode == null ? tfsProject.ToBacklog() : ToBacklog(rootNode, tfsProject);
            return includeDetails ? WithDetails(backlog) : backlog;
        }

        public Backlog GetBacklog(IProject project, int backlogId)
        {
            return GetBacklog(project, backlogId, false);
        }

        public Backlog GetBacklog(IProject project, string teamId, bool ignoreTeamClassification, int backlogId)
        {
            return GetBacklog(project, teamId, ignoreTeamClassification, backlogId, false);
        }

        /// <summary>
        /// The iteration with that id when it is the team's root or one of the team's iterations;
        /// null otherwise, as BacklogService.VerifyBacklog reads it.
        /// </summary>
        public Backlog GetBacklog(IProject project, string teamId, bool ignoreTeamClassification, int backlogId, bool includeDetails)
        {
            // The flat list is searched first. The root is checked only after, so an id that
            // matches just the team's root still resolves.
            var backlog = GetFlatBacklogList(project, teamId, ignoreTeamClassification, includeDetails).FirstOrDefault(b => b.Id == backlogId);
            if (backlog != null) return backlog;
            var root = GetRootBacklog(project, teamId, includeDetails);
            return root.Id == backlogId ? root : null;
        }

        public Backlog GetBacklog(IProject project, int backlogId, bool includeDetails)
        {
            var tfsProject = projectDao.GetProject(project.Id);
            // An id equal to the project id stands for the project's root node. Any other id is
            // looked up anywhere in the project, with no team check.
            var backlog = backlogId == project.Id ? tfsProject.ToBacklog() : ToBacklog(tfsProject.FindNodeInSubTree(backlogId), tfsProject);
            return includeDetails ? WithDetails(backlog) : backlog;
        }

        public Backlog GetBacklog(string projectName, string teamId, bool ignoreTeamClassification, int backlogId)
        {
            return GetBacklog(ProjectNamed(projectName), teamId, ignoreTeamClassification, backlogId);
        }

        public Backlog GetBacklog(string projectName, int backlogId, bool includeDetails)
        {
            return GetBacklog(ProjectNamed(projectName), backlogId, includeDetails);
        }

        public List<Backlog> GetBacklogs(IProject project)
        {
            return GetBacklogs(project, ActiveTeam, false);
        }

        /// <summary>
        /// The team's iterations as a tree.
        /// </summary>
        public List<Backlog> GetBacklogs(IProject project, string teamId, bool ignoreTeamClassification)
        {
            var tfsProject = projectDao.GetProject(project.Id);
            var rootNodes = teamConfigurationService.FindTeamRootIterations(tfsProject, teamId, ignoreTeamClassification);
            // Team iterations come back as a tree. Use Flatten to walk them all.
            return rootNodes.ToBacklogs(iterationDatesService, new List<int>(), true, tfsProject).ToList();
        }

        public List<Backlog> GetBacklogsWithDetails(IProject project)
        {
            var backlogs = GetBacklogs(project);
            // ToList forces the lazy walk before the loop. WithDetails fills in Details on the
            // same objects, so the returned tree carries them.
            Flatten(backlogs).ToList().ForEach(b => WithDetails(b));
            return backlogs;
        }

        public IEnumerable<Backlog> GetFlatBacklogList(IProject project, string teamId, bool ignoreTeamClassification, bool includeDetails)
        {
            // Materialised once, so the tree is not walked again for each reader of the result.
            var backlogs = Flatten(GetBacklogs(project, teamId, ignoreTeamClassification)).ToList();
            return includeDetails ? backlogs.Select(WithDetails).ToList() : backlogs;
        }

        public List<Backlog> GetLeafBacklogsWithDetailsUnder(IProject project, string teamId, bool ignoreTeamClassification, int iterationId)
        {
            return GetLeafBacklogsUnder(project, teamId, ignoreTeamClassification, iterationId).Select(WithDetails).ToList();
        }

        /// <summary>
        /// The iterations without children below the iteration (the iteration itself when it has
        /// none), among the team's iterations; the project stands for all of them.
        /// </summary>
        public List<Backlog> GetLeafBacklogsUnder(IProject project, string teamId, bool ignoreTeamClassification, int iterationId)
        {
            var tfsProject = projectDao.GetProject(project.Id);
            // The project id means every team root iteration; any other id means that single node.
            var nodes = iterationId == project.Id
                ? teamConfigurationService.FindTeamRootIterations(tfsProject, teamId, ignoreTeamClassification)
                : new[] { tfsProject.FindNodeInSubTree(iterationId) };
            var leaves = nodes.ToBacklogFromNodes(iterationDatesService, tfsProject, true);
            // With team classification ignored, all leaves are kept. Otherwise only leaves whose
            // id is among the team's iterations remain.
            if (ignoreTeamClassification)
                return leaves.ToList();
            // ToList gives a fixed list of ids to test each leaf against.
            var teamIterationIds = teamConfigurationService.FindTeamIterationIds(tfsProject, teamId).ToList();
            return leaves.Where(b => teamIterationIds.Contains(b.Id)).ToList();
        }

        /// <summary>
        /// Keeps the end date; an iteration without one ends on its new start date.
        /// </summary>
        public void UpdateStartDate(IProject project, int backlogId, DateTime date, out DateTime endDate)
        {
            // Reads the current dates so the other date can be kept as it is.
            var backlog = GetBacklog(project, backlogId);
            // With no end date stored, the end is set to the new start date.
            endDate = backlog.EndDate ?? date;
            SetDates(project, backlogId, date, endDate);
        }

        public void UpdateEndDate(IProject project, int backlogId, DateTime date, out DateTime startDate)
        {
            var backlog = GetBacklog(project, backlogId);
            startDate = backlog.StartDate ?? date;
            SetDates(project, backlogId, startDate, date);
        }

        private void SetDates(IProject project, int backlogId, DateTime startDate, DateTime endDate)
        {
            // The node is looked up again to get its Uri, which is what SetIterationDates takes.
            var node = projectDao.GetProject(project.Id).FindNodeInSubTree(backlogId);
            applicationContext.CommonStructureService.SetIterationDates(node.Uri.ToString(), startDate, endDate);
        }

        public string GetBacklogName(IProject project, int backlogId)
        {
            var backlog = FindById(project, backlogId);
            // An unknown or denied id gives an empty name, never null.
            return backlog == null ? string.Empty : backlog.Name;
        }

        public Backlog FindById(IProject project, int backlogId)
        {
            // Only DeniedOrNotExistException becomes null; any other exception from the lookup
            // still propagates.
            try
            {
                return GetBacklog(project, backlogId);
            }
            catch (DeniedOrNotExistException)
            {
                return null;
            }
        }

        /// <summary>
        /// The iteration when it is the team's root or one of the team's iterations, otherwise the
        /// team's root.
        /// </summary>
        public Backlog GetValidBacklog(IProject project, int backlogId)
        {
            // The root is checked first, so a root id needs no flat list.
            var root = GetRootBacklog(project);
            if (root.Id == backlogId)
                return root;
            // An id outside the team's iterations gives the root, so this never returns null.
            return GetFlatBacklogList(project, ActiveTeam, false, false).FirstOrDefault(b => b.Id == backlogId) ?? root;
        }

        public Backlog GetFastTrackBacklog(IProject project)
        {
            var iterationId = applicationContext.UserSettings.FastTrackBoardIterationId;
            // -1 means no fast track iteration is set. An id that cannot be read also gives null,
            // through FindById.
            return iterationId == -1 ? null : FindById(project, iterationId);
        }

        public IterationDetails GetBacklogDetails(Backlog backlog)
        {
            return iterationDetailsRepository.LoadIterationDetails(backlog.Id);
        }

        private Backlog WithDetails(Backlog backlog)
        {
            // Changes the backlog in place and returns the same instance, so it can be used inside
            // Select.
            backlog.Details = GetBacklogDetails(backlog);
            return backlog;
        }

        private Backlog ToBacklog(Node node, Project tfsProject)
        {
            // Single throws unless exactly one backlog comes back for the one node.
            return new[] { node }.ToBacklogs(iterationDatesService, new List<int>(), false, tfsProject).Single();
        }

        private IProject ProjectNamed(string projectName)
        {
            return projectRepository.GetProject(projectName);
        }

        /// <summary>
        /// Depth first, each parent before its children. Lazy, and recursion goes as deep as the
        /// tree.
        /// </summary>
        private static IEnumerable<Backlog> Flatten(IEnumerable<Backlog> backlogs)
        {
            foreach (var backlog in backlogs)
            {
                yield return backlog;
                foreach (var child in Flatten(backlog.ChildBacklogs))
                    yield return child;
            }
        }
    }
}
