/*
 * Adapts the project name widget to the generic IWidget contract. Each entry point takes the raw
 * configuration string and parses it into a ProjectNameConfiguration with
 * WidgetConfigurationReader. It then hands the result to the editor service for the editing form
 * or to the widget service for display data. The three name properties identify the widget type
 * and the editor and display views it uses.
 */
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.ProjectName;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public class ProjectNameWidget : IWidget
    {
        private readonly IProjectNameEditorService projectNameEditorService;
        private readonly IProjectNameWidgetService projectNameWidgetService;
        private readonly WidgetConfigurationReader widgetConfigurationReader;

        public ProjectNameWidget
            (IProjectNameEditorService projectNameEditorService,
            IProjectNameWidgetService projectNameWidgetService,
            WidgetConfigurationReader widgetConfigurationReader)
        {
            this.projectNameEditorService = projectNameEditorService;
            this.projectNameWidgetService = projectNameWidgetService;
            this.widgetConfigurationReader = widgetConfigurationReader;
        }

        /// <summary>
        /// Fixed strings that identify this widget and name the views it renders with.
        /// </summary>
        public string WidgetType => "ProjectName";

        public string EditorName => "ProjectNameWidgetEditor";

        public string ViewName => "ProjectNameWidget";

        public object GetEditorViewModel(string configuration)
        {
            var projectNameConfig = widgetConfigurationReader.Read<ProjectNameConfiguration>(configuration);
            return projectNameEditorService.GetEditorViewModel(projectNameConfig);
        }

        /// <summary>
        /// Parses the configuration afresh on every call; the display model comes from
        /// ProjectNameWidgetService, which looks up the project and team.
        /// </summary>
        public object GetData(string configuration)
        {
            var projectNameConfig = widgetConfigurationReader.Read<ProjectNameConfiguration>(configuration);
            return projectNameWidgetService.GetData(projectNameConfig);
        }

        /// <summary>
        /// Refreshing re-parses the configuration and builds a full editor model again, so it
        /// returns the same result as GetEditorViewModel.
        /// </summary>
        public object RefreshWidgetEditorData(string configuration)
        {
            return GetEditorViewModel(configuration);
        }

        /// <summary>
        /// Returns the parsed configuration typed as the base WidgetConfiguration; no service is
        /// called.
        /// </summary>
        public WidgetConfiguration GetConfiguration(string configuration)
        {
            return widgetConfigurationReader.Read<ProjectNameConfiguration>(configuration);
        }
    }
}
