/*
 * Builds the editor model for the project name widget. It copies the stored show setting and
 * offers three fixed show choices. It then lets the shared editor service fill the common fields,
 * and falls back to the first choice when none is marked selected. Refreshing simply rebuilds the
 * same model from the given configuration.
 */
using Pelvorix.AldaVio.Core.Widget.ProjectName;
using Pelvorix.AldaVio.Domain.Properties;
using System.Linq;
using System.Web.Mvc;

using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public class ProjectNameEditorService : IProjectNameEditorService
    {
        private readonly IWidgetEditorService widgetEditorService;

        public ProjectNameEditorService(IWidgetEditorService widgetEditorService)
        {
            this.widgetEditorService = widgetEditorService;
        }

        public ProjectNameEditorViewModel GetEditorViewModel(ProjectNameConfiguration widgetConfig)
        {
            var vm = new ProjectNameEditorViewModel
            {
                ShowOption = widgetConfig.Show,
                ShowNameOptions = new System.Collections.Generic.List<SelectListItem>
                {
                    new SelectListItem(){ Text = Resources.ShowProjectAndTeamName, Value = "both"},
                    new SelectListItem(){ Text = Resources.ShowProjectName, Value = "project"},
                    new SelectListItem(){ Text = Resources.ShowTeamName, Value = "team" }
                }
            };

            widgetEditorService.FillBaseViewModel(widgetConfig, vm);

            // The default applies only if no option is marked selected after the base fill. For
            // example, a blank Show selects the first option and writes "both" back into
            // widgetConfig, so the caller's configuration object is changed as a side effect.
            if (!vm.ShowNameOptions.Any(p => p.Selected))
            {
                vm.ShowNameOptions.First().Selected = true; //Default selection
                widgetConfig.Show = vm.ShowNameOptions.First().Value;
            }

            return vm;
        }

        public object RefreshWidgetEditorData(ProjectNameConfiguration widgetConfig)
        {
            return GetEditorViewModel(widgetConfig);
        }
    }
}
