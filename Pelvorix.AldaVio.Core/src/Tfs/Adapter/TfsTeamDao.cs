using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Common;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// Reads teams and their members through the collection's team service. Members are the
    /// team's individual identities; groups among them are left out.
    /// </summary>
    public class TfsTeamDao : ITeamDao
    {
        private readonly IWorkItemStoreProvider storeProvider;

        public TfsTeamDao(IWorkItemStoreProvider storeProvider)
        {
            this.storeProvider = storeProvider;
        }

        /// <summary>
        /// Null when no team has the id.
        /// </summary>
        public Team GetTeam(Guid teamId)
        {
            var team = storeProvider.GetService<TfsTeamService>().ReadTeam(teamId, null);
            return team == null ? null : ToTeam(team);
        }

        public IEnumerable<Team> GetAllTeams(Guid projectGuid)
        {
            return storeProvider.GetService<TfsTeamService>()
                .QueryTeams(projectGuid.ToString())
                .Select(ToTeam)
                .ToList();
        }

        private Team ToTeam(TeamFoundationTeam team)
        {
            var members = team.GetMembers(storeProvider.ConnectToCollection(), MembershipQuery.Expanded)
                .Where(identity => !identity.IsContainer)
                .Select(identity => new TeamMember { Guid = identity.TeamFoundationId, Name = identity.DisplayName })
                .ToList();

            return new Team
            {
                Id = team.Identity.TeamFoundationId,
                Name = team.Name,
                Members = members
            };
        }
    }
}
