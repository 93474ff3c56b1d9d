using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Domain.Services.Configuration.Mapping
{
    /// <summary>
    /// Keeps the template name of the current project, and of single teams, as system properties.
    /// Team ids are unique in the collection, so a team's entry needs no project in its name.
    /// </summary>
    public class ProjectConfigurationMappingRepository : IProjectConfigurationMappingRepository
    {
        private const string ProjectMappingPropertyName = "/AldaVio/configuration/projectMapping/{0}";
        private const string TeamMappingPropertyName = "/AldaVio/configuration/teamMapping/{0}";

        private readonly ITfsStorage tfsStorage;
        private readonly IApplicationContext applicationContext;

        public ProjectConfigurationMappingRepository(ITfsStorage tfsStorage, IApplicationContext applicationContext)
        {
            this.tfsStorage = tfsStorage;
            this.applicationContext = applicationContext;
        }

        public string GetTemplate()
        {
            return tfsStorage.ReadSystemProperty(CreateProjectMappingPropertyName());
        }

        public string GetTemplate(string teamId)
        {
            return tfsStorage.ReadSystemProperty(string.Format(TeamMappingPropertyName, teamId));
        }

        public void SaveTemplate(string template)
        {
            tfsStorage.WriteSystemProperty(CreateProjectMappingPropertyName(), template);
        }

        public void SaveTemplate(string template, string teamId)
        {
            tfsStorage.WriteSystemProperty(string.Format(TeamMappingPropertyName, teamId), template);
        }

        /// <summary>
        /// The current project is the one of the request being served.
        /// </summary>
        private string CreateProjectMappingPropertyName()
        {
            return string.Format(ProjectMappingPropertyName, applicationContext.TfsWebContext.CurrentProjectGuid);
        }
    }
}
