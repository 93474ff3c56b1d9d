using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Projects;
using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;

namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    /// <summary>
    /// AldaVio configuration service interface.
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>
        /// Gets available configurations.
        /// </summary>
        AldaVioConfigurations AvailableConfigurations { get; }

        /// <summary>
        /// Applies a specified configuration to current project.
        /// </summary>
        /// <param name="templateName">Configuration template name.</param>
        void ApplyConfigurationToProject(string templateName);

        /// <summary>
        /// Gets current template configuration (applied to current project).
        /// </summary>
        /// <returns>Current configuration.</returns>
        AldaVioConfiguration GetTemplateConfigurationAppliedToProject();

        /// <summary>
        /// Initializes the project.
        /// </summary>
        /// <param name="tfsProject">TFS project.</param>
        /// <param name="teamId">The team id.</param>
        /// <returns>An initialized project.</returns>
        IProject ConfigureProject(Project tfsProject, string teamId);

        /// <summary>
        /// Refreshes the configuration.
        /// </summary>
        void RefreshConfiguration();
    }
}
