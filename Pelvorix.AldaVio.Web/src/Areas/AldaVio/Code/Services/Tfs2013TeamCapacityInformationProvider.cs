/*
 * Adapts the capacity component and the team DAO to ITeamCapacityInformationProvider for one team
 * and one iteration, both fixed at construction. Member lists come from _teamDao.GetTeam. Days
 * off, working days and activity capacities come from AldaVioCapacityComponent, which is fetched
 * from _storeProvider on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.AldaVio.Core;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Tfs.TeamSettings.Result;
using Pelvorix.AldaVio.Core.Widget.TeamMembers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public class Tfs2013TeamCapacityInformationProvider : ITeamCapacityInformationProvider
    {
        private readonly Guid _teamId;
        private readonly ITfsServiceProvider _storeProvider;
        private readonly Guid _iterationId;
        private readonly ITeamDao _teamDao;

        /// <summary>
        /// Stores the ids and dependencies without checking them, and every method then uses the
        /// same team and iteration.
        /// </summary>
        public Tfs2013TeamCapacityInformationProvider(Guid teamId,
            ITfsServiceProvider storeProvider,
            Guid iterationId,
            ITeamDao teamDao)
        {
            _teamId = teamId;
            _storeProvider = storeProvider;
            _iterationId = iterationId;
            _teamDao = teamDao;
        }

        /// <summary>
        /// Gets the team days off for all team members
        /// </summary>
        public IList<DateRange> GetTeamDaysOff()
        {
            var teamCapacityStore = _storeProvider.GetComponent<AldaVioCapacityComponent>();
            // ToList copies the component's ranges into the IList returned here. Team-level ranges
            // are the rows stored with Guid.Empty as the member id.
            return teamCapacityStore.GetTeamDaysOff(_teamId, _iterationId).ToList();
        }

        /// <summary>
        /// Gets the team configuration result, which includes the working days
        /// </summary>
        public TeamConfigurationResult GetTeamInformation()
        {
            var teamCapacityStore = _storeProvider.GetComponent<AldaVioCapacityComponent>();
            var workingDays = teamCapacityStore.GetTeamWorkingDays(_teamId);

            // Only WorkingDays is set, and the other members of the result keep their defaults.
            return new TeamConfigurationResult { WorkingDays = workingDays };
        }

        /// <summary>
        /// Returns one entry per team member with only the id and display name filled. DaysOff and
        /// Activities are left unset, so use GetTeamMemberCapacities when those are needed.
        /// </summary>
        public IEnumerable<TeamMemberCapacityResult> GetTeamMembers()
        {
            var teamMembers = new List<TeamMemberCapacityResult>();

            var team = _teamDao.GetTeam(_teamId);

            foreach (var teamMember in team.Members)
            {
                teamMembers.Add(
                    new TeamMemberCapacityResult
                    {
                        TeamMember =
                            new TeamMemberResult
                            {
                                Id = teamMember.Guid.ToString(),
                                DisplayName = teamMember.Name
                            }
                    });
            }

            return teamMembers;
        }

        /// <summary>
        /// Gets the team capacities for all team members
        /// </summary>
        public IEnumerable<TeamMemberCapacityResult> GetTeamMemberCapacities()
        {
            // 1. Set team members in TeamMemberCapacityResult[] from DAO team member guids
            var teamMemberCapacities = new List<TeamMemberCapacityResult>();

            // 2. For each team member, execute GetTeamMemberDaysOff and GetMemberCapacity to set the days off and activities
            var teamCapacityStore = _storeProvider.GetComponent<AldaVioCapacityComponent>();

            var team = _teamDao.GetTeam(_teamId);

            foreach (var teamMember in team.Members)
            {
                // Each member costs two queries, days off here and capacities below, so a team of
                // 8 members runs 16 queries after the team lookup.
                var teamMemberDayOff = teamCapacityStore.GetTeamMemberDaysOff(_teamId, teamMember.Guid, _iterationId).ToList();

                // The double capacity is cast to decimal explicitly, and a NaN or out-of-range
                // value makes that cast throw OverflowException. Name is null when the row had no
                // activity.
                var teamMemberActCapacity =
                    teamCapacityStore.GetTeamMemberCapacity(_teamId, teamMember.Guid, _iterationId)
                        .Select(ac => new TeamMemberActivity
                        {
                            Name = ac.Activity,
                            CapacityPerDay = (decimal)ac.Capacity
                        }).ToList();

                teamMemberCapacities.Add(
                    new TeamMemberCapacityResult
                    {
                        TeamMember =
                            new TeamMemberResult
                            {
                                Id = teamMember.Guid.ToString(),
                                DisplayName = teamMember.Name
                            },
                        DaysOff = teamMemberDayOff,
                        Activities = teamMemberActCapacity
                    });
            }

            // The result keeps the order of team.Members.
            return teamMemberCapacities;
        }
    }
}
