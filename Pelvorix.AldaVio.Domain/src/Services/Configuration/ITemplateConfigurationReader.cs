/*
 * Declares one parameterless read that returns template configurations as an AldaVioConfigurations
 * value.
 */
namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    public interface ITemplateConfigurationReader
    {
        AldaVioConfigurations GetTemplateConfigurations();
    }
}
