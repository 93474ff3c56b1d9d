/*
 * Looks up team settings for a project by asking the global setting repository whether the project
 * is activated in the current collection.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Settings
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
            GlobalProjectSetting globalProjectSetting;
            // Teams are returned only when the project is activated and also has its own entry. An
            // activated project with no entry, or an inactive one, yields an empty sequence.
            if (globalSettingRepository.IsProjectActivated(project.Id, applicationContext.TfsTeamProjectCollection.Name, out globalProjectSetting)
                && globalProjectSetting != null)
                return globalProjectSetting.Teams;

            return Enumerable.Empty<TeamSetting>();
        }
    }
}
