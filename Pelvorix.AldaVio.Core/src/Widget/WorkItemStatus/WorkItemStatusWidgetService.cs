using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;

namespace Pelvorix.AldaVio.Core.Widget.WorkItemStatus
{
    public class WorkItemStatusWidgetService : IWorkItemStatusWidgetService
    {
        private readonly IWorkItemStatusQueryService queryService;
        private readonly IProjectConfigurationService projectConfigurationService;

        public WorkItemStatusWidgetService(IWorkItemStatusQueryService queryService, IProjectConfigurationService projectConfigurationService)
        {
            this.queryService = queryService;
            this.projectConfigurationService = projectConfigurationService;
        }

        /// <summary>
        /// The project configuration is looked up by the widget's project name and passed to the
        /// query service.
        /// </summary>
        public WorkItemStatusWidgetViewModel GetData(WorkItemStatusConfiguration widgetConfiguration)
        {
            var projectConfiguration = projectConfigurationService.GetProjectConfiguration(widgetConfiguration.Project);
            return new WorkItemStatusWidgetViewModel
            {
                Items = queryService.GetWorkItemStatusItems(widgetConfiguration, projectConfiguration).ToList()
            };
        }
    }
}
