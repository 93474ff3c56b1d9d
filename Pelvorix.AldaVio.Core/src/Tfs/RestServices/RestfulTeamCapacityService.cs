using System;
using System.Linq;
using Microsoft.TeamFoundation.ProcessConfiguration.Client;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Core.Tfs.TeamSettings.Result;

namespace Pelvorix.AldaVio.Core.Tfs.RestServices
{
    /// <summary>
    /// Reads a team's capacity settings through the collection's team settings service.
    /// </summary>
    public class RestfulTeamCapacityService
    {
        private readonly IWorkItemStoreProvider storeProvider;

        /// <summary>
        /// The team settings need no team dao, so the diagnostics page passes null for it.
        /// </summary>
        public RestfulTeamCapacityService(IWorkItemStoreProvider storeProvider, ITeamDao teamDao)
        {
            this.storeProvider = storeProvider;
        }

        /// <summary>
        /// The team's working days by name, e.g. "Monday"; null when no team has the id.
        /// </summary>
        public TeamConfigurationResult GetTeamInformation(Guid projectGuid, Guid teamId)
        {
            var configuration = storeProvider.GetService<TeamSettingsConfigurationService>()
                .GetTeamConfigurations(new[] { teamId })
                .FirstOrDefault();

            if (configuration == null) return null;

            return new TeamConfigurationResult
            {
                WorkingDays = configuration.TeamSettings.WorkingDays.Select(day => day.ToString()).ToList()
            };
        }
    }
}
