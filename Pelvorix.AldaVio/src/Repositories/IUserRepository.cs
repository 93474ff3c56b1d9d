/*
 * Declares one lookup returning a string sequence from a work item tracking project and a team
 * setting.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Settings;

namespace Pelvorix.AldaVio.Repositories
{
    public interface IUserRepository
    {
        IEnumerable<string> FindAllByProject(Project project, TeamSetting teamSetting);
    }
}
