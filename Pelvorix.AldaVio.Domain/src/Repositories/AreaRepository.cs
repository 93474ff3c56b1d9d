/*
 * Resolves the area nodes of a TFS project into domain Area models, with the project itself
 * standing in as the root area. Each public method first fetches the project through the project
 * DAO by id or name. It then either compares the requested id with the root's id or asks the team
 * configuration service which area nodes a team may use. The validation methods fall back to the
 * root area whenever a requested area is not among the team's areas or cannot be confirmed by the
 * common structure service.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Team;
using Pelvorix.AldaVio.Domain.Tfs;
using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;
using System;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public class AreaRepository : IAreaRepository
    {
        readonly IProjectDao _projectDao;
        readonly IApplicationContext _applicationContext;
        readonly ITeamConfigurationService _teamConfigurationService;
        public AreaRepository(IProjectDao projectDao, IApplicationContext applicationContext, ITeamConfigurationService teamConfigurationService)
        {
            _projectDao = projectDao;
            _applicationContext = applicationContext;
            _teamConfigurationService = teamConfigurationService;
        }
        public Models.Area FindRootArea(int projectId)
        {
            return FindRootArea(_projectDao.GetProject(projectId));
        }

        public Models.Area FindRootArea(Project project)
        {
            return project.ToArea();
        }

        public Models.Area FindById(int projectId, int areaId)
        {
            var project = _projectDao.GetProject(projectId);
            return FindById(project, string.Empty, false, areaId);
        }

        public Models.Area FindById(string projectName, string teamId, bool ignoreTeamClassification, int areaId)
        {
            var project = _projectDao.GetProject(projectName);
            return FindById(project, teamId, ignoreTeamClassification, areaId);
        }

        public Models.Area FindById(Project project, string teamId, bool ignoreTeamClassification, int areaId)
        {
            Models.Area result = FindRootArea(project);
            
            // The root is matched first because only non-root ids are searched in the team's area
            // list. An id that is not found yields null, and SingleOrDefault throws if two team
            // nodes share the id.
            if (areaId == result.Id)
                return result;

            Node node = _teamConfigurationService.FindTeamAreas(project, teamId, ignoreTeamClassification).SingleOrDefault(n => n.Id == areaId);
            return node == null ? null : node.ToArea();
        }

        public string GetAreaName(int projectId, int areaId)
        {
            Models.Area rootArea = FindRootArea(projectId);
            if (areaId == rootArea.Id)
                return rootArea.Name;
            var project = _projectDao.GetProject(projectId);
            // Non-root ids are looked up in the whole project subtree with no team filtering,
            // unlike FindById.
            return project.FindNodeInSubTree(areaId).Name;
        }

        public IEnumerable<Models.Area> FindAll(int projectId)
        {
            return FindAll(projectId, string.Empty, false);
        }

        public IEnumerable<Models.Area> FindAll(int projectId, string teamId, bool ignoreTeamClassification)
        {
            var project = _projectDao.GetProject(projectId);
            // A project with a global team field is treated as if team classification were
            // ignored, whatever the caller passed.
            ignoreTeamClassification = ignoreTeamClassification || project.HasGlobalTeamField();
            var teamAreaIds = _teamConfigurationService.FindTeamAreaIds(project, teamId, ignoreTeamClassification);
            // The project root comes first, followed by the top-level area trees kept for the
            // team, each carrying its own filtered children; an empty id list keeps every area.
            var areas = new List<Models.Area>
            {
                project.ToArea()
            };
            areas.AddRange(project.AreaRootNodes.ToAreas(teamAreaIds.ToList()));
            return areas;
        }

        public int ValidateArea(string projectName, string teamId, bool ignoreTeamClassification, int id)
        {
            Project project = _projectDao.GetProject(projectName);
            return ValidateArea(project, teamId, ignoreTeamClassification, id);
        }

        public int ValidateArea(IProject project, int id)
        {
            Project tfsProject = _projectDao.GetProject(project.Id);
            return ValidateArea(tfsProject, string.Empty, false, id);
        }

        /// <summary>
        /// Returns the given id only when it is the root, or is one of the team's areas and is
        /// confirmed by ExistsUnder; otherwise the root id is returned. Example: id 57 missing from
        /// the team's areas gives back the root id.
        /// </summary>
        private int ValidateArea(Project project, string teamId, bool ignoreTeamClassification, int id)
        {
            // FindRootArea(project.Id) fetches the project again through the DAO instead of
            // reusing the argument.
            var rootId = FindRootArea(project.Id).Id;
            if (rootId == id)
                return id;
            if (FindById(project, teamId, ignoreTeamClassification, id) == null)
                return rootId;
            if (ExistsUnder(project, rootId, id))
                return id;
            return rootId;
        }

        /// <summary>
        /// Runs the same checks as ValidateArea with no team filter, but returns the Area model
        /// instead of its id.
        /// </summary>
        public Models.Area GetValidArea(int projectId, int id)
        {
            Project project = _projectDao.GetProject(projectId);
            Models.Area rootArea = FindRootArea(project);

            if (rootArea.Id == id)
                return rootArea;

            Models.Area area = FindById(project, string.Empty, false, id);
            if (area == null)
                return rootArea;

            return ExistsUnder(project, rootArea.Id, id) ? area : rootArea;
        }

        /// <summary>
        /// Confirms an area by asking the common structure service for the URI built from the root
        /// and area ids. An empty URI, or any exception while building or fetching it, counts as
        /// not found.
        /// </summary>
        private bool ExistsUnder(Project project, int rootId, int areaId)
        {
            try
            {
                if (areaId == rootId)
                    return true;
                var node = project.GetNodeUri(rootId, areaId);
                if (string.IsNullOrEmpty(node))
                    return false;
                // The returned node is discarded; only whether the call succeeds matters.
                _applicationContext.CommonStructureService.GetNode(node);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
