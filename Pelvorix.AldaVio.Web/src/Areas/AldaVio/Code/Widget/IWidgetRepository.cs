/*
 * Stores widgets by id within a configuration scope that every method takes. It creates a widget
 * with a default project and team, fetches one as an IWidgetInstance, saves its configuration
 * string and deletes it.
 */
using Pelvorix.AldaVio.Core.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public interface IWidgetRepository
    {
        void Delete(string widgetId, WidgetConfigurationScope scope);
        void CreateWidget(string id, string type, string defaultProjectGuid, string defaultProjectName, string defaultTeamId, WidgetConfigurationScope scope);
        IWidgetInstance GetWidget(string widgetId, WidgetConfigurationScope scope);
        void StoreConfiguration(string widgetId, string widgetConfiguration, WidgetConfigurationScope scope);
    }
}
