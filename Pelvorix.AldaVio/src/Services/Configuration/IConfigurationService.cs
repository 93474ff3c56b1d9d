using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Projects;

namespace Pelvorix.AldaVio.Services.Configuration
{
    /// <summary>
    /// Configuration service interface.
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>
        /// List all available configurations.
        /// </summary>
        TemplateConfigurations AvailableConfigurations { get; }

        /// <summary>
        /// bind the template to a project.
        /// </summary>
        /// <param name="collectionName">
        /// name of the collection.
        /// </param>
        /// <param name="projectId">
        /// TFS project Id.
        /// </param>
        /// <param name="templateName">
        /// file name template.
        /// </param>
        void ApplyConfigurationToProject(string collectionName, int projectId, string templateName);

        /// <summary>
        /// Retrieve a project configuration from its Id
        /// </summary>
        /// <param name="collectionName">
        /// name of the collection.
        /// </param>
        /// <param name="projectId">
        /// TFS project Id.
        /// </param>
        TemplateConfiguration GetTemplateConfigurationAppliedToProject(string collectionName, int projectId);

        /// <summary>
        /// Builds the domain project from the work item tracking project, using the template
        /// configuration of the given collection. The collection name is needed because template
        /// mappings are stored per collection and project id.
        /// </summary>
        IProject ConfigureProject(string collectionName, Project tfsProject);
    }
}
