using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Team
{
    /// <summary>
    /// Reads the team field from the team's settings. Teams told apart by their areas have no team
    /// field configuration.
    /// </summary>
    public class TeamFieldService : ITeamFieldService
    {
        private readonly ITeamConfigurationService teamConfigurationService;
        private readonly IProjectDao projectDao;

        public TeamFieldService(ITeamConfigurationService teamConfigurationService, IProjectDao projectDao)
        {
            this.teamConfigurationService = teamConfigurationService;
            this.projectDao = projectDao;
        }

        public TeamFieldConfiguration GetTeamFields(IProject project, string teamId)
        {
            // The project is loaded by id, because the team settings are read from it.
            var tfsProject = projectDao.GetProject(project.Id);
            var referenceName = teamConfigurationService.FindTeamFieldReferenceName(tfsProject, teamId);
            // A team keyed by area path, or one without a team field, gets null rather than a
            // configuration, so callers must handle null.
            if (string.IsNullOrEmpty(referenceName) || referenceName == CoreFieldReferenceNames.AreaPath)
                return null;

            return new TeamFieldConfiguration
            {
                ReferenceName = referenceName,
                DefaultValue = teamConfigurationService.FindTeamFieldDefaultValue(tfsProject, teamId),
                TeamFieldsValue = teamConfigurationService.FindTeamFieldValues(tfsProject, teamId).Select(v => new TeamField { Value = v.Value }).ToList()
            };
        }
    }
}
