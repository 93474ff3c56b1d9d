/*
 * Contract that returns the team settings configured for a work-item-tracking project.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Settings
{
    public interface ITeamSettingsRepository
    {
        IEnumerable<TeamSetting> FindByProject(Project project);
    }
}
