namespace Pelvorix.AldaVio.Services.Configuration.Mapping
{
    /// <summary>
    /// Stores which template file name is mapped to each project. The key is the collection name
    /// together with the project id, so the same project id in another collection can map to
    /// another template.
    /// </summary>
    public interface IProjectConfigurationMappingRepository
    {
        /// <summary>
        /// Retrieve a process configuration from it id.
        /// </summary>
        /// <param name="projectId">
        /// Project id.
        /// </param>
        /// <returns>
        /// Template name configuration of the project.
        /// </returns>
        string GetTemplate(string collectionName, int projectId);

        /// <summary>
        /// Save a project process configuration on the specific project id taken.
        /// </summary>
        /// <param name="projectId">
        /// Project id containing its project template configuration.
        /// </param>
        /// <param name="template">
        /// The file name template.
        /// </param>
        void SaveTemplate(string collectionName, int projectId, string template);
    }
}
