using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.Daily.Configuration
{
    /// <summary>
    /// Keeps the configuration as JSON in a setting of the current team.
    /// </summary>
    public class DailyConfigurationRepository : IDailyConfigurationRepository
    {
        private const string DailyConfigurationKey = "DailyConfiguration";

        private readonly ITfsStorage storage;

        public DailyConfigurationRepository(ITfsStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Null when the team has saved none.
        /// </summary>
        public DailyConfiguration Get()
        {
            var json = storage.ReadTeamSetting<string>(DailyConfigurationKey, null);
            return json == null ? null : JsonHelper.Deserialize<DailyConfiguration>(json);
        }

        public void Save(DailyConfiguration configuration)
        {
            storage.WriteTeamSetting(DailyConfigurationKey, JsonHelper.Serialize(configuration));
        }
    }
}
