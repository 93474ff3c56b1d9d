using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Settings
{
    /// <summary>
    /// Team setting repository.
    /// </summary>
    public interface ITeamSettingsRepository
    {
        /// <summary>
        /// Returns all available Teams for a given project.
        /// </summary>
        /// <param name="project">The project containing the team informations we need.</param>
        /// <returns>IEnumerable of TeamSetting.</returns>
        IEnumerable<TeamSetting> FindByProject( Project project);
        /// <summary>
        /// Returns the active team of a user for the specified project.
        /// </summary>
        /// <param name="project">The project containing the team informations we need.</param>
        /// <returns>The active team setting.</returns>
        TeamSetting FindActiveTeam(Project project);
    }
}
