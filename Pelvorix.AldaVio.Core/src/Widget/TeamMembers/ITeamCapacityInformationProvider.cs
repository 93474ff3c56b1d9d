/*
 * Supplies a team's days off, team settings, member capacities and member list; its factory fixes
 * project, team and iteration.
 */
namespace Pelvorix.AldaVio.Core.Widget.TeamMembers
{
    using System.Collections.Generic;
    using Tfs.TeamSettings.Result;

    public interface ITeamCapacityInformationProvider
    {
        IList<DateRange> GetTeamDaysOff();

        TeamConfigurationResult GetTeamInformation();

        IEnumerable<TeamMemberCapacityResult> GetTeamMemberCapacities();

        IEnumerable<TeamMemberCapacityResult> GetTeamMembers();
    }
}
