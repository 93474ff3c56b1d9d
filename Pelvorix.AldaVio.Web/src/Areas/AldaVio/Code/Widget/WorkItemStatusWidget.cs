using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.WorkItemStatus;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Binds the "WorkItemStatus" type (the stories status widget of the add-widget dialog) to its
    /// views. Each entry point parses the configuration string again and hands it to a service.
    /// </summary>
    public class WorkItemStatusWidget : IWidget
    {
        private readonly IWorkItemStatusWidgetService workItemStatusWidgetService;
        private readonly IWorkItemStatusEditorService workItemStatusEditorService;
        private readonly WidgetConfigurationReader widgetConfigurationReader;

        public WorkItemStatusWidget
            (IWorkItemStatusWidgetService workItemStatusWidgetService,
            IWorkItemStatusEditorService workItemStatusEditorService,
            WidgetConfigurationReader widgetConfigurationReader)
        {
            this.workItemStatusWidgetService = workItemStatusWidgetService;
            this.workItemStatusEditorService = workItemStatusEditorService;
            this.widgetConfigurationReader = widgetConfigurationReader;
        }

        /// <summary>
        /// The type name ties saved configurations to this widget. EditorName and ViewName name the
        /// views rendered for the editor and the widget.
        /// </summary>
        public string WidgetType => "WorkItemStatus";

        public string EditorName => "WorkItemStatusWidgetEditor";

        public string ViewName => "WorkItemStatusWidget";

        public object GetEditorViewModel(string configuration)
        {
            // The configuration string is parsed on every call. Nothing is kept between calls.
            var workItemStatusConfig = widgetConfigurationReader.Read<WorkItemStatusConfiguration>(configuration);
            return workItemStatusEditorService.GetEditorViewModel(workItemStatusConfig);
        }

        public object GetData(string configuration)
        {
            var workItemStatusConfig = widgetConfigurationReader.Read<WorkItemStatusConfiguration>(configuration);
            // Data is built from the parsed configuration alone, so it reflects exactly the string
            // passed in.
            return workItemStatusWidgetService.GetData(workItemStatusConfig);
        }

        public object RefreshWidgetEditorData(string configuration)
        {
            var workItemStatusConfig = widgetConfigurationReader.Read<WorkItemStatusConfiguration>(configuration);
            return workItemStatusEditorService.RefreshWidgetEditorData(workItemStatusConfig);
        }

        public WidgetConfiguration GetConfiguration(string configuration)
        {
            // The parsed configuration is returned as its base type for callers that need only the
            // shared settings.
            return widgetConfigurationReader.Read<WorkItemStatusConfiguration>(configuration);
        }
    }
}
