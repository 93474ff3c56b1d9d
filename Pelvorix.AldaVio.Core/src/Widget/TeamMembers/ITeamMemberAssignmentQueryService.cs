/*
 * Returns a map from string keys to decimal amounts for a team members configuration.
 */
namespace Pelvorix.AldaVio.Core.Widget.TeamMembers
{
    using System.Collections.Generic;
    using Pelvorix.AldaVio.Core.Configuration;

    public interface ITeamMemberAssignmentQueryService
    {
        IDictionary<string, decimal> GetTeamMemberAssignment(TeamMembersConfiguration data, ProjectConfiguration projectConfig);
    }
}
