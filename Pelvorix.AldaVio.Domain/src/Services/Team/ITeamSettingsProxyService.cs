/*
 * Fetches a team's settings by project GUID, taking the team id as a Guid rather than a string.
 */
using System;

namespace Pelvorix.AldaVio.Domain.Services.Team
{
    public interface ITeamSettingsProxyService
    {
        ITeamSetting FindTeamSettings(Guid projectGuid, Guid teamId);
    }
}
