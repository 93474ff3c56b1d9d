using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    using TfsProject = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

    /// <summary>
    /// Projects come from the store the provider hands out; iteration and area lookups are passed
    /// to the iteration and area daos.
    /// </summary>
    public class Tfs2013ProjectDao : IProjectDao
    {
        private readonly IWorkItemStoreProvider storeProvider;
        private readonly IIterationDao iterationDao;
        private readonly IAreaDao areaDao;

        public Tfs2013ProjectDao(IWorkItemStoreProvider storeProvider, IIterationDao iterationDao, IAreaDao areaDao)
        {
            this.storeProvider = storeProvider;
            this.iterationDao = iterationDao;
            this.areaDao = areaDao;
        }

        /// <summary>
        /// Null when no project has the guid.
        /// </summary>
        public Project GetProject(Guid projectGuid)
        {
            // Every project in the store is scanned and compared by Guid.
            var project = GetTfsProjects().FirstOrDefault(p => p.Guid == projectGuid);
            return project == null ? null : ToProject(project);
        }

        /// <summary>
        /// Null when no project has the name.
        /// </summary>
        public Project GetProject(string projectName)
        {
            var projects = storeProvider.GetWorkItemStore().Projects;
            // Contains is checked first, so a missing name gives null instead of reaching the
            // indexer.
            return projects.Contains(projectName) ? ToProject(projects[projectName]) : null;
        }

        public IEnumerable<Project> GetAllProjects()
        {
            // ToList reads the store once, so the result can be enumerated again without a new
            // read.
            return GetTfsProjects().Select(ToProject).ToList();
        }

        public IEnumerable<Iteration> GetAllIterations(Guid projectGuid)
        {
            return iterationDao.GetAllIterations(projectGuid);
        }

        public IEnumerable<Iteration> GetTeamIterations(string projectName, Guid teamId, bool showHiddenIterations = false)
        {
            return iterationDao.GetTeamIterations(projectName, teamId, showHiddenIterations);
        }

        public IEnumerable<Iteration> GetTeamIterations(Guid projectGuid, Guid teamId, bool showHiddenIterations)
        {
            return iterationDao.GetTeamIterations(projectGuid, teamId, showHiddenIterations);
        }

        public Iteration GetIteration(Guid projectGuid, int iterationId)
        {
            return iterationDao.GetIteration(projectGuid, iterationId);
        }

        public Iteration GetIteration(Guid projectGuid, string iterationPath)
        {
            return iterationDao.GetIteration(projectGuid, iterationPath);
        }

        public Area GetArea(Guid projectGuid, int areaId)
        {
            return areaDao.GetArea(projectGuid, areaId);
        }

        public Area GetArea(Guid projectGuid, string areaPath)
        {
            return areaDao.GetArea(projectGuid, areaPath);
        }

        public IEnumerable<Area> GetAllAreas(Guid projectGuid)
        {
            return areaDao.GetAllAreas(projectGuid);
        }

        public IEnumerable<Area> GetTeamAreas(Guid projectGuid, Guid teamId, bool showHiddenAreas)
        {
            return areaDao.GetTeamAreas(projectGuid, teamId, showHiddenAreas);
        }

        public IEnumerable<Area> GetTeamAreas(string projectName, Guid teamId, bool showHiddenAreas = false)
        {
            return areaDao.GetTeamAreasByProjectName(projectName, teamId, showHiddenAreas);
        }

        /// <summary>
        /// The team's areas and iterations over the whole project. An empty area list means the
        /// team is not limited by area (a global team field, or the root with its children).
        /// </summary>
        public TeamRestriction GetTeamRestrictions(string projectName, Guid? teamId, bool showHiddenIterations = false)
        {
            // Without a team there is no restriction. Callers get null, not an empty
            // TeamRestriction.
            if (!teamId.HasValue) return null;

            return new TeamRestriction
            {
                Areas = areaDao.GetTeamAreaRestrictionsUnder(projectName, projectName, teamId.Value, showHiddenIterations).ToList(),
                Iterations = iterationDao.GetTeamIterationRestrictionsUnder(null, projectName, teamId.Value, showHiddenIterations).ToList()
            };
        }

        private IEnumerable<TfsProject> GetTfsProjects()
        {
            return storeProvider.GetWorkItemStore().Projects.Cast<TfsProject>();
        }

        private static Project ToProject(TfsProject project)
        {
            // The guid is stored as text in Guid.ToString's default hyphenated form of 32 hex
            // digits.
            return new Project
            {
                Name = project.Name,
                Guid = project.Guid.ToString()
            };
        }
    }
}
