/*
 * Produces an ITeamSetting for a team from the collection's team configuration and keeps it in a
 * value cache for ten seconds. FindTeamSettings first looks in a dictionary cached under a
 * per-team key. On a miss it fetches the configuration and resolves the backlog iteration path to
 * an iteration node id in the project's tree. It then records the default team name when one is
 * flagged and adds the wrapper to that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.ProcessConfiguration.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Services.Team
{
    public class TeamSettingsProxyService : ITeamSettingsProxyService
    {
        private IProjectDao projectDao;
        private readonly IValueCache valueCache;
        private const string TfsTeamSettings = "TfsTeamSettings";
        private static readonly TimeSpan valueCacheDuration = TimeSpan.FromSeconds(10);
        private readonly IApplicationContext applicationContext;

        public TeamSettingsProxyService(IApplicationContext applicationContext, IValueCache valueCache, IProjectDao projectDao)
        {
            this.applicationContext = applicationContext;
            this.valueCache = valueCache;
            this.projectDao = projectDao;
        }

        public ITeamSetting FindTeamSettings(Guid projectGuid, Guid teamId)
        {
            // The key is the team guid in hyphenated "D" form followed by the constant, so each
            // team gets its own dictionary with at most this team's entry.
            string cacheKey = teamId.ToString("D") + TfsTeamSettings;
            var data = valueCache.Get<Dictionary<Guid, ITeamSetting>>(cacheKey);
            if (data == null)
            {
                data = new Dictionary<Guid, ITeamSetting>();
                // The empty dictionary is stored first, and the entry is added to this same
                // instance before returning.
                valueCache.Store(cacheKey, data, valueCacheDuration);
            }
            
            if (data.ContainsKey(teamId))
            {
                return data[teamId];
            }
            
            
            TeamSettingsConfigurationService service = applicationContext.TfsTeamProjectCollection.GetService<TeamSettingsConfigurationService>();
            var configurations = service.GetTeamConfigurations(new[] { teamId });
            // First throws if no configuration comes back for the team id.
            var teamSettings = configurations.First().TeamSettings;

            var project = projectDao.GetProject(projectGuid);

            
            var nodeId = new Nullable<int>();
            var backlogIterationPath = teamSettings.BacklogIterationPath;
            // A backlog path equal to the project name is the root of the iteration tree, so
            // nodeId stays null.
            if (backlogIterationPath != project.Name)
            {
                // Strips the project name and one separator character. For example, project
                // "Alpha" with path "Alpha\Sprint 1" gives Substring(6), which is "Sprint 1". A
                // path not found in the subtree leaves nodeId null.
                var n = project.FindNodeInSubTree(backlogIterationPath.Substring(project.Name.Length + 1), Node.TreeType.Iteration);
                if (n != null)
                {
                    nodeId = n.Id;
                }               
            }

            OldTeamSettingsWrapper ts = new OldTeamSettingsWrapper(teamSettings, nodeId);

            // Only one team id was requested, so a name is set only when that team's configuration
            // is flagged as the default team.
            var defaultValue = configurations.FirstOrDefault(x => x.IsDefaultTeam);
            if (defaultValue != null)
            {
                ts.TeamFieldDefaultValue = defaultValue.TeamName;
            }

            data[teamId] = ts;
            return ts;
        }
    }
}
