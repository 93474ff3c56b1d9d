/*
 * Reads a project's team settings from the global project settings for the current collection.
 * FindActiveTeam picks the team whose name matches the context's active team.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Exceptions;
using Pelvorix.AldaVio.Models.Context;

namespace Pelvorix.AldaVio.Settings
{
  public class TeamSettingsRepository : ITeamSettingsRepository
  {
    private readonly IApplicationContext applicationContext;
    private readonly IGlobalSettingRepository globalSettingRepository;

    public TeamSettingsRepository(IApplicationContext applicationContext, IGlobalSettingRepository globalSettingRepository)
    {
      this.globalSettingRepository = globalSettingRepository;
      this.applicationContext = applicationContext;
    }

    public IEnumerable<TeamSetting> FindByProject(Project project)
    {
      GlobalProjectSetting outSettings;

      // Teams are returned only when the project is activated and its settings came back non-null;
      // otherwise the result is an empty sequence.
      if (this.globalSettingRepository.IsProjectActivated(project.Id, this.applicationContext.CurrentMoniker.CollectionName, out outSettings) && outSettings != null)
      {
        return outSettings.Teams;
      }
      return Enumerable.Empty<TeamSetting>();
    }

    public TeamSetting FindActiveTeam(Project project)
    {
      var activeTeam = this.applicationContext.Project.ActiveTeam;
      // Names are compared with case-sensitive ordinal equality. No match gives null, and two
      // teams with the active name make SingleOrDefault throw InvalidOperationException.
      return this.FindByProject(project).SingleOrDefault(t => t.Name == activeTeam);
    }
  }
}
