/*
 * Looks up, lists and validates areas of a project. Most operations come in two forms: one keyed
 * by project id, and one keyed by project name with a team id and a flag to ignore the team
 * classification.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;
using System.Collections.Generic;

#nullable enable
namespace Pelvorix.AldaVio.Domain.Repositories
{
    public interface IAreaRepository
    {
        Area FindById(int projectId, int areaId);

        Area FindById(string projectName, string teamId, bool ignoreTeamClassification, int areaId);

        /// <summary>
        /// Returns an int, not a bool, so the result is an area id rather than a pass or fail flag.
        /// </summary>
        int ValidateArea(IProject project, int id);

        Area FindRootArea(int projectId);

        IEnumerable<Area> FindAll(int projectId);

        IEnumerable<Area> FindAll(int projectId, string teamId, bool ignoreTeamClassification);

        string GetAreaName(int projectId, int areaId);

        int ValidateArea(string projectName, string teamId, bool ignoreTeamClassification, int id);

        Area GetValidArea(int projectId, int id);
    }
}
