using System;
using System.Linq;
using Pelvorix.AldaVio.Core.Widget.WorkItemStatus;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Work item status widget editor: the shared project, team, iteration and area choices, and
    /// the work item types to list.
    /// </summary>
    public class WorkItemStatusEditorService : IWorkItemStatusEditorService
    {
        private readonly IWidgetEditorService widgetEditorService;

        public WorkItemStatusEditorService(IWidgetEditorService widgetEditorService)
        {
            this.widgetEditorService = widgetEditorService;
        }

        /// <summary>
        /// The base fill runs first, so the project and team the types are read for are set.
        /// </summary>
        public object GetEditorViewModel(WorkItemStatusConfiguration config)
        {
            var vm = new WorkItemStatusEditorViewModel();

            widgetEditorService.FillBaseViewModel(config, vm);
            vm.WorkItemTypes = widgetEditorService.GetWorkItemTypes(Guid.Parse(config.ProjectGuid), config.Team, config.WorkItemTypes).ToList();

            return vm;
        }

        public object RefreshWidgetEditorData(WorkItemStatusConfiguration config)
        {
            return GetEditorViewModel(config);
        }
    }
}
