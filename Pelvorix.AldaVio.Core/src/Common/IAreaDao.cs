/*
 * Declares lookups of Area objects for a project, either singly by path or numeric id, for the
 * whole project, or for a team given by its Guid.
 */
namespace Pelvorix.AldaVio.Core.Common
{
    using System;
    using System.Collections.Generic;
    using Pelvorix.AldaVio.Core.Tfs;

    public interface IAreaDao
    {
        Area GetArea(Guid projectGuid, string areaPath);

        Area GetArea(Guid projectGuid, int areaId);

        IEnumerable<Area> GetAllAreas(Guid projectGuid);

        /// <summary>
        /// Team lookups take a flag for hidden areas and identify the project by Guid or by name.
        /// </summary>
        IEnumerable<Area> GetTeamAreas(Guid projectGuid, Guid teamId, bool showHiddenAreas);

        IEnumerable<Area> GetTeamAreasByProjectName(string projectName, Guid teamId, bool showHiddenAreas);

        IEnumerable<Area> GetTeamAreaRestrictionsUnder(string areaPath, string projectName, Guid teamId, bool showHiddenAreas);
    }
}
