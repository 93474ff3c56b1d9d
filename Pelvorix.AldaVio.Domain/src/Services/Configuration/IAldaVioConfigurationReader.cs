/*
 * Reads the available template configurations and takes no input.
 */
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    public interface IAldaVioConfigurationReader
    {
        AldaVioConfigurations GetTemplateConfigurations();
    }
}
