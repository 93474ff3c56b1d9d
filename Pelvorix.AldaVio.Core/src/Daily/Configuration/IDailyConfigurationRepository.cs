/*
 * Reads and writes one daily configuration; neither call names a project.
 */
namespace Pelvorix.AldaVio.Core.Daily.Configuration
{
    public interface IDailyConfigurationRepository
    {
        DailyConfiguration Get();
        void Save(DailyConfiguration configuration);
    }
}
