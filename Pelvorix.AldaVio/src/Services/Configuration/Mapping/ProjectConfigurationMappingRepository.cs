/*
 * Reads and writes the template name mapped to a project. The value is stored through the settings
 * service under the fixed property name projectMapping, keyed by a moniker of collection name and
 * project id.
 */
using Pelvorix.AldaVio.Settings;

namespace Pelvorix.AldaVio.Services.Configuration.Mapping
{
    public class ProjectConfigurationMappingRepository : IProjectConfigurationMappingRepository
    {
        private const string TeamProjectPropertyName = "projectMapping";
        private readonly ISettingsService settingService;

        public ProjectConfigurationMappingRepository(ISettingsService settingService)
        {
            this.settingService = settingService;
        }

        public string GetTemplate(string collectionName, int projectId)
        {
            // Both methods build the same moniker, so a template saved for a collection and
            // project id is read back by the same pair.
            Moniker moniker = new Moniker { CollectionName = collectionName, ProjectId = projectId };
           
            return settingService.Read(TeamProjectPropertyName, moniker);
        }

        public void SaveTemplate(string collectionName, int projectId, string template)
        {
            Moniker moniker = new Moniker { CollectionName = collectionName, ProjectId = projectId };
                        
            settingService.Write(TeamProjectPropertyName, template, moniker);
        }
    }
}
