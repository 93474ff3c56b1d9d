/*
 * Builds the team field configuration for a project and team id; IProject lets that value be
 * replaced.
 */
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Services.Team
{
    public interface ITeamFieldService
    {
        TeamFieldConfiguration GetTeamFields(IProject project, string teamId);
    }
}
