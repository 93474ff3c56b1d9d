using Pelvorix.AldaVio.Core.Common;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Brings a stored widget configuration up to the shape the widgets read: a configuration
    /// without an iteration or area id (a widget just created holds only its type, project and
    /// team) gets them filled in as its editor would, and is stored again.
    /// </summary>
    public class WidgetMigrator
    {
        private readonly IWidgetRepository widgetRepository;
        private readonly IWidgetEditorService widgetEditorService;

        public WidgetMigrator(IWidgetRepository widgetRepository, IWidgetEditorService widgetEditorService)
        {
            this.widgetRepository = widgetRepository;
            this.widgetEditorService = widgetEditorService;
        }

        /// <summary>
        /// Returns the widget unchanged when nothing is missing, otherwise the widget read back from
        /// the stored, completed configuration.
        /// </summary>
        public IWidgetInstance Migrate(string widgetId, string dashboardName, IWidgetInstance widget)
        {
            var configuration = widget.GetConfiguration();
            if (!string.IsNullOrWhiteSpace(configuration.IterationId) && !string.IsNullOrWhiteSpace(configuration.AreaId))
                return widget;

            widgetEditorService.FillBaseViewModel(configuration, new WidgetEditorViewModel());

            var scope = ScopeHelper.GetScope(dashboardName);
            widgetRepository.StoreConfiguration(widgetId, JsonHelper.Serialize(configuration), scope);
            return widgetRepository.GetWidget(widgetId, scope);
        }
    }
}
