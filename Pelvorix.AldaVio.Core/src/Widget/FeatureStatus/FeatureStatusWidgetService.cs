using System.Linq;
using Pelvorix.AldaVio.Core.Configuration;

namespace Pelvorix.AldaVio.Core.Widget.FeatureStatus
{
    public class FeatureStatusWidgetService : IFeatureStatusWidgetService
    {
        private readonly IFeatureStatusQueryService queryService;
        private readonly IProjectConfigurationService projectConfigurationService;

        public FeatureStatusWidgetService(IFeatureStatusQueryService queryService, IProjectConfigurationService projectConfigurationService)
        {
            this.queryService = queryService;
            this.projectConfigurationService = projectConfigurationService;
        }

        /// <summary>
        /// The project configuration is looked up by the widget's project name. The target date
        /// column follows the widget's TargetDate switch.
        /// </summary>
        public FeatureStatusWidgetViewModel GetData(FeatureStatusConfiguration widgetConfiguration)
        {
            var projectConfiguration = projectConfigurationService.GetProjectConfiguration(widgetConfiguration.Project);
            return new FeatureStatusWidgetViewModel
            {
                Items = queryService.GetFeatureStatusItems(widgetConfiguration, projectConfiguration).ToList(),
                ShowTargetDate = widgetConfiguration.TargetDate
            };
        }
    }
}
