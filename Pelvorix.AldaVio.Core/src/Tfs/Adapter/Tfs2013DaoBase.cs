using System;
using System.Linq;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Services.Team;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

    /// <summary>
    /// Shared lookups of the TFS daos: a project by guid or name from the provider's current
    /// store, and a team's settings.
    /// </summary>
    public abstract class Tfs2013DaoBase
    {
        private readonly IWorkItemStoreProvider storeProvider;
        private readonly ITeamSettingsProxyService teamSettingsProxy;

        protected Tfs2013DaoBase(IWorkItemStoreProvider storeProvider, ITeamSettingsProxyService teamSettingsProxy)
        {
            this.storeProvider = storeProvider;
            this.teamSettingsProxy = teamSettingsProxy;
        }

        protected WorkItemStore GetStore()
        {
            return storeProvider.GetWorkItemStore();
        }

        /// <summary>
        /// Throws ArgumentException when no project has the guid.
        /// </summary>
        protected Project GetTfsProject(Guid projectGuid)
        {
            var project = GetStore().Projects.Cast<Project>().FirstOrDefault(p => p.Guid == projectGuid);
            if (project == null)
                throw new ArgumentException("No project has the id " + projectGuid + ".", "projectGuid");
            return project;
        }

        protected Project GetTfsProject(string projectName)
        {
            return GetStore().Projects[projectName];
        }

        protected ITeamSetting GetTeamSettings(Guid projectGuid, Guid teamId)
        {
            return teamSettingsProxy.FindTeamSettings(projectGuid, teamId);
        }
    }
}
