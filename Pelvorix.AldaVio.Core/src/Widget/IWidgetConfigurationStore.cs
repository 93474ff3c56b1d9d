/*
 * Saves, reads and deletes a widget's configuration string, keyed by scope and widget id.
 */
namespace Pelvorix.AldaVio.Core.Widget
{
    public interface IWidgetConfigurationStore
    {
        void Save(WidgetConfigurationScope scope, string widgetId, string widgetConfiguration);
        string Read(WidgetConfigurationScope scope, string widgetId);
        void Delete(WidgetConfigurationScope scope, string widgetId);
    }
}
