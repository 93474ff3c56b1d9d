/*
 * Gets a single team by its Guid, with no project argument.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System;

    public interface ITeamService
    {
        Team GetTeam(Guid teamId);
    }
}
