using System.Linq;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Mappers;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Configuration.Mapping;
using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    /// <summary>
    /// Reads the configuration files once and keeps them until RefreshConfiguration; the template
    /// applied to a project or team is kept by the mapping repository.
    /// </summary>
    public class CachedConfigurationService : IConfigurationService
    {
        private readonly IAldaVioConfigurationReader configurationReader;
        private readonly IProjectConfigurationMappingRepository mappingRepository;
        private readonly IWorkItemStoreProvider workItemStoreProvider;
        private readonly object cacheLock = new object();
        private AldaVioConfigurations availableConfigurations;

        public CachedConfigurationService(IAldaVioConfigurationReader configurationReader,
            IProjectConfigurationMappingRepository mappingRepository,
            IWorkItemStoreProvider workItemStoreProvider)
        {
            this.configurationReader = configurationReader;
            this.mappingRepository = mappingRepository;
            this.workItemStoreProvider = workItemStoreProvider;
        }

        public AldaVioConfigurations AvailableConfigurations
        {
            get
            {
                lock (cacheLock)
                {
                    return availableConfigurations ?? (availableConfigurations = configurationReader.GetTemplateConfigurations());
                }
            }
        }

        public void ApplyConfigurationToProject(string templateName)
        {
            mappingRepository.SaveTemplate(templateName);
        }

        public AldaVioConfiguration GetTemplateConfigurationAppliedToProject()
        {
            return FindConfiguration(mappingRepository.GetTemplate());
        }

        /// <summary>
        /// The team's own template wins over the project's. The configuration is validated against
        /// the project it is given to; an invalid one stays invalid until the files are read again.
        /// </summary>
        public IProject ConfigureProject(Project tfsProject, string teamId)
        {
            var templateName = string.IsNullOrEmpty(teamId) ? null : mappingRepository.GetTemplate(teamId);
            if (string.IsNullOrEmpty(templateName))
            {
                templateName = mappingRepository.GetTemplate();
            }

            var configuration = FindConfiguration(templateName);
            var project = ProjectMapper.GetProject(tfsProject, configuration, workItemStoreProvider);
            configuration.Validate(project);
            return project;
        }

        public void RefreshConfiguration()
        {
            lock (cacheLock)
            {
                availableConfigurations = null;
            }
        }

        /// <summary>
        /// Without a template of that name, the first configuration not yet found invalid is used;
        /// without any, an invalid empty configuration that says so.
        /// </summary>
        private AldaVioConfiguration FindConfiguration(string templateName)
        {
            var configurations = AvailableConfigurations;
            return configurations.FindByTemplateName(templateName)
                ?? configurations.FirstOrDefault(configuration => configuration.IsValid)
                ?? new AldaVioConfiguration { IsNotValid = true, ValidationMessage = Resources.NoValidConfigurationFilesAvailable };
        }
    }
}
