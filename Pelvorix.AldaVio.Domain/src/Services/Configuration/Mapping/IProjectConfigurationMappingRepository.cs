#nullable enable
namespace Pelvorix.AldaVio.Domain.Services.Configuration.Mapping
{

    /// <summary>
    /// Repository of Template mapping, store information in org level.
    /// </summary>
    public interface IProjectConfigurationMappingRepository
    {
        /// <summary>
        /// Gets the mapping.
        /// </summary>
        /// <returns>The template data.</returns>
        string GetTemplate();

        /// <summary>
        /// Gets the template.
        /// </summary>
        /// <param name="teamId">The team id.</param>
        /// <returns>The template data.</returns>
        string GetTemplate(string teamId);

        /// <summary>
        /// Save the mapping.
        /// </summary>
        /// <param name="template">Template.</param>
        void SaveTemplate(string template);

        /// <summary>
        /// Save the template.
        /// </summary>
        /// <param name="template">Template.</param>
        /// <param name="teamId">The team id.</param>
        void SaveTemplate(string template, string teamId);
    }
}
