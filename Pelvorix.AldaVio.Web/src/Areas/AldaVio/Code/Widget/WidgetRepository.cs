/*
 * Creates, loads, saves and deletes widget configurations in a scoped store, and maps each stored
 * configuration to the widget that handles its type. At construction, every widget is indexed by
 * its WidgetType. When a widget is loaded, the stored text is deserialized only to read that type;
 * the raw text is then given to a new WidgetInstance.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public class WidgetRepository : IWidgetRepository
    {
        private readonly IWidgetConfigurationStore _widgetConfigurationStore;
        private readonly IDictionary<string, IWidget> _widgets = new Dictionary<string, IWidget>();

        public WidgetRepository(IWidgetConfigurationStore widgetConfigurationStore, IEnumerable<IWidget> widgets)
        {
            _widgetConfigurationStore = widgetConfigurationStore;
            // If two widgets report the same WidgetType, the later one replaces the earlier one.
            foreach (var widget in widgets)
                _widgets[widget.WidgetType] = widget;
        }

        public void Delete(string widgetId, WidgetConfigurationScope scope)
        {
            _widgetConfigurationStore.Delete(scope, widgetId);
        }

        public void CreateWidget(string id, string type, string defaultProjectGuid, string defaultProjectName, string defaultTeamId, WidgetConfigurationScope scope)
        {
            // Builds a JSON-like object literal with single-quoted values. Backslashes and quotes
            // in the values are escaped so the stored text stays well-formed.
            var widgetConfiguration = $"WidgetType: '{EscapeValue(type)}', ProjectGuid: '{EscapeValue(defaultProjectGuid)}', Project: '{EscapeValue(defaultProjectName)}', Team: '{EscapeValue(defaultTeamId)}'";

            // With type "VelocityChart", the stored text begins {WidgetType: 'VelocityChart',
            // followed by the project and team fields. A null value becomes an empty quoted
            // string, because the escaped null is inserted as empty.
            this.StoreConfiguration(id, "{" + widgetConfiguration + "}", scope);
        }

        public IWidgetInstance GetWidget(string widgetId, WidgetConfigurationScope scope)
        {
            string storedConfiguration = null;

            storedConfiguration = _widgetConfigurationStore.Read(scope, widgetId);

            // A widget with no stored configuration gives null instead of an instance.
            if (storedConfiguration == null) return null;

            var configuration = JsonHelper.Deserialize<WidgetConfiguration>(storedConfiguration);
            // A stored type with no registered widget makes the dictionary indexer throw
            // KeyNotFoundException.
            var widget = _widgets[configuration.WidgetType];

            return new WidgetInstance(widget, storedConfiguration);
        }

        public void StoreConfiguration(string widgetId, string widgetConfiguration, WidgetConfigurationScope scope)
        {
            _widgetConfigurationStore.Save(scope, widgetId, widgetConfiguration);
        }

        private static string EscapeValue(string value)
        {
            // Backslashes are doubled before quotes are escaped. In this order, the backslash
            // added before a quote is not doubled again, so a'b becomes a\'b.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
