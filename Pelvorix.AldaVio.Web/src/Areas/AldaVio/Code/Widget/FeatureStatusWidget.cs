using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.FeatureStatus;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Binds the "FeatureStatus" type to its views. Each entry point parses the configuration
    /// string again and hands it to a service.
    /// </summary>
    public class FeatureStatusWidget : IWidget
    {
        private readonly IFeatureStatusWidgetService featureStatusWidgetService;
        private readonly IFeatureStatusEditorService featureStatusEditorService;
        private readonly WidgetConfigurationReader widgetConfigurationReader;

        public FeatureStatusWidget
            (IFeatureStatusWidgetService featureStatusWidgetService,
            IFeatureStatusEditorService featureStatusEditorService,
            WidgetConfigurationReader widgetConfigurationReader)
        {
            this.featureStatusWidgetService = featureStatusWidgetService;
            this.featureStatusEditorService = featureStatusEditorService;
            this.widgetConfigurationReader = widgetConfigurationReader;
        }

        /// <summary>
        /// The type name ties saved configurations to this widget. EditorName and ViewName name the
        /// views rendered for the editor and the widget.
        /// </summary>
        public string WidgetType => "FeatureStatus";

        public string EditorName => "FeatureStatusWidgetEditor";

        public string ViewName => "FeatureStatusWidget";

        public object GetEditorViewModel(string configuration)
        {
            // The configuration string is parsed on every call. Nothing is kept between calls.
            var featureStatusConfig = widgetConfigurationReader.Read<FeatureStatusConfiguration>(configuration);
            return featureStatusEditorService.GetEditorViewModel(featureStatusConfig);
        }

        public object GetData(string configuration)
        {
            var featureStatusConfig = widgetConfigurationReader.Read<FeatureStatusConfiguration>(configuration);
            // Data is built from the parsed configuration alone, so it reflects exactly the string
            // passed in.
            return featureStatusWidgetService.GetData(featureStatusConfig);
        }

        public object RefreshWidgetEditorData(string configuration)
        {
            var featureStatusConfig = widgetConfigurationReader.Read<FeatureStatusConfiguration>(configuration);
            return featureStatusEditorService.RefreshWidgetEditorData(featureStatusConfig);
        }

        public WidgetConfiguration GetConfiguration(string configuration)
        {
            // The parsed configuration is returned as its base type for callers that need only the
            // shared settings.
            return widgetConfigurationReader.Read<FeatureStatusConfiguration>(configuration);
        }
    }
}
