/*
 * Gets one team by Guid, or all teams of a project.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System;
    using System.Collections.Generic;

    public interface ITeamDao
    {
        Team GetTeam(Guid teamId);
        IEnumerable<Team> GetAllTeams(Guid projectGuid);
    }
}
