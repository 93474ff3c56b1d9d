namespace Pelvorix.AldaVio.Services.Configuration
{
    /// <summary>
    /// Process configuration reader.
    /// </summary>
    public interface ITemplateConfigurationReader
    {
        /// <summary>
        /// Get all template configurations.
        /// </summary>
        TemplateConfigurations GetTemplateConfigurations();
    }
}
