/*
 * Adapts a project-status widget to the dashboard widget contract by parsing the configuration
 * string through the injected reader on every call and copying the parsed fields into a view
 * model. The editor path builds an editor model with a size editor, while the display path builds
 * a widget model that carries the Id. The only state is the reader field, so the methods depend on
 * no call order.
 */
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.ProjectStatus;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Reads the configuration and maps its fields directly into the models, with no separate
    /// editor or data service.
    /// </summary>
    public class ProjectStatusWidget : IWidget
    {
        /// <summary>
        /// The class's only field, shared by every method that parses a configuration string.
        /// </summary>
        private readonly WidgetConfigurationReader widgetConfigurationReader;

        public ProjectStatusWidget(WidgetConfigurationReader widgetConfigurationReader)
        {
            this.widgetConfigurationReader = widgetConfigurationReader;
        }


        /// <summary>
        /// Constant type key and view names; changing one changes what callers receive for lookup.
        /// </summary>
        public string WidgetType => "ProjectStatus";
        public string EditorName => "ProjectStatusWidgetEditor";
        public string ViewName => "ProjectStatusWidget";

        public object GetEditorViewModel(string configuration)
        {
            var projectStatusConfiguration = widgetConfigurationReader.Read<ProjectStatusConfiguration>(configuration);
            // Minimum size of 2 high by 1 wide is fixed here and not read from the configuration;
            // Id is left out of the editor model.
            var viewModel = new ProjectStatusEditorViewModel
            {
                Name = projectStatusConfiguration.Name,
                Stakeholders = projectStatusConfiguration.Stakeholders,
                Notes = projectStatusConfiguration.Notes,
                Status = projectStatusConfiguration.Status,
                WidgetSizeEditorViewModel = new WidgetSizeEditorViewModel { MinHeight = 2, MinWidth = 1 }
            };

            return viewModel;
        }

        public object GetData(string configuration)
        {
            var projectStatusConfiguration = widgetConfigurationReader.Read<ProjectStatusConfiguration>(configuration);

            // Differs from the editor model by carrying Id and having no size editor.
            var viewModel = new ProjectStatusWidgetViewModel
            {
                Id = projectStatusConfiguration.Id,
                Name = projectStatusConfiguration.Name,
                Stakeholders = projectStatusConfiguration.Stakeholders,
                Notes = projectStatusConfiguration.Notes,
                Status = projectStatusConfiguration.Status
            };

            return viewModel;
        }

        /// <summary>
        /// Returns the editor model from GetEditorViewModel.
        /// </summary>
        public object RefreshWidgetEditorData(string configuration)
        {
            return GetEditorViewModel(configuration);
        }

        /// <summary>
        /// Returned as the base WidgetConfiguration. Each call parses the string again.
        /// </summary>
        public WidgetConfiguration GetConfiguration(string configuration)
        {
            return widgetConfigurationReader.Read<ProjectStatusConfiguration>(configuration);
        }
    }
}
