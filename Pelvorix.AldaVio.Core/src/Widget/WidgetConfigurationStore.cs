using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.Widget
{
    /// <summary>
    /// Keeps each widget's configuration as a setting of the current user (personal dashboard) or
    /// of the current team, keyed by the widget id.
    /// </summary>
    public class WidgetConfigurationStore : IWidgetConfigurationStore
    {
        private readonly ITfsStorage storage;

        public WidgetConfigurationStore(ITfsStorage storage)
        {
            this.storage = storage;
        }

        public void Save(WidgetConfigurationScope scope, string widgetId, string widgetConfiguration)
        {
            if (scope == WidgetConfigurationScope.Personal)
                storage.WriteUserSetting(BuildKey(widgetId), widgetConfiguration);
            else
                storage.WriteTeamSetting(BuildKey(widgetId), widgetConfiguration);
        }

        /// <summary>
        /// Null when nothing is stored for the widget.
        /// </summary>
        public string Read(WidgetConfigurationScope scope, string widgetId)
        {
            return scope == WidgetConfigurationScope.Personal
                ? storage.ReadUserSetting<string>(BuildKey(widgetId), null)
                : storage.ReadTeamSetting<string>(BuildKey(widgetId), null);
        }

        /// <summary>
        /// Writing null removes the setting.
        /// </summary>
        public void Delete(WidgetConfigurationScope scope, string widgetId)
        {
            Save(scope, widgetId, null);
        }

        private static string BuildKey(string widgetId)
        {
            return $"{widgetId}/widgetConfiguration";
        }
    }
}
