/*
 * Gets the daily configuration for a named project and saves one back.
 */
namespace Pelvorix.AldaVio.Core.Daily.Configuration
{
    public interface IDailyConfigurationService
    {
        DailyConfiguration GetConfiguration(string projectName);
        void SaveConfiguration(DailyConfiguration dailyConfiguration);
    }
}
