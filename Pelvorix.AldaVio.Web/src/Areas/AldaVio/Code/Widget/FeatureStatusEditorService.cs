using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Tfs.Adapter;
using Pelvorix.AldaVio.Core.Tfs.Common;
using Pelvorix.AldaVio.Core.Widget.FeatureStatus;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Feature status widget editor: the shared project, team, iteration and area choices, the
    /// states of the feature and initiative types, and the numeric feature fields the business
    /// value and effort may be read from.
    /// </summary>
    public class FeatureStatusEditorService : IFeatureStatusEditorService
    {
        private readonly IWidgetEditorService widgetEditorService;
        private readonly IProjectConfigurationService projectConfigurationService;
        private readonly IWorkItemDefinitionService workItemDefinitionService;

        public FeatureStatusEditorService(IWidgetEditorService widgetEditorService, IProjectConfigurationService projectConfigurationService,
            IWorkItemDefinitionService workItemDefinitionService)
        {
            this.widgetEditorService = widgetEditorService;
            this.projectConfigurationService = projectConfigurationService;
            this.workItemDefinitionService = workItemDefinitionService;
        }

        /// <summary>
        /// A project without a feature type leaves the states and sources empty, as the widget
        /// then lists nothing.
        /// </summary>
        public object GetEditorViewModel(FeatureStatusConfiguration featureStatusConfig)
        {
            // The saved choices are copied so the editor opens showing them.
            var vm = new FeatureStatusEditorViewModel
            {
                TargetDate = featureStatusConfig.TargetDate,
                BusinessValueSource = featureStatusConfig.BusinessValueSource,
                EffortSource = featureStatusConfig.EffortSource,
                MaxItemCount = featureStatusConfig.MaxItemCount
            };

            // Fills the shared project, team, iteration and area choices on the same view model.
            widgetEditorService.FillBaseViewModel(featureStatusConfig, vm);

            var projectConfig = projectConfigurationService.GetProjectConfiguration(featureStatusConfig.Project);
            if (projectConfig.IsFeatureWorkItemTypeConfigured())
            {
                var types = new List<string> { projectConfig.FeatureWorkItemType };
                // The initiative type is optional. Without one, only the feature type's states are
                // listed.
                if (!string.IsNullOrEmpty(projectConfig.InitiativeWorkItemType)) types.Add(projectConfig.InitiativeWorkItemType);

                // Distinct lists a state shared by both types once. For example, "New" and
                // "Active" on both give two entries, not four. States already in the configuration
                // start selected.
                vm.States = types.SelectMany(t => workItemDefinitionService.GetStates(t, projectConfig)).Distinct()
                    .Select(s => new SelectListItem { Text = s, Value = s, Selected = featureStatusConfig.States.Contains(s) }).ToList();

                // Only Double and Integer fields can supply a business value or effort, and the
                // same list feeds both choices.
                var numericFields = workItemDefinitionService.GetConfigurableFields(projectConfig.FeatureWorkItemType, projectConfig)
                    .Where(f => f.Type == WorkItemFieldType.Double || f.Type == WorkItemFieldType.Integer).ToList();
                vm.BusinessValueSources = ToSourceList(numericFields, featureStatusConfig.BusinessValueSource);
                vm.EffortSources = ToSourceList(numericFields, featureStatusConfig.EffortSource);
            }

            return vm;
        }

        public object RefreshWidgetEditorData(FeatureStatusConfiguration featureStatusConfig)
        {
            // Refreshing rebuilds the whole view model from the current configuration.
            return GetEditorViewModel(featureStatusConfig);
        }

        /// <summary>
        /// The first entry, with an empty value, stands for the project's own field.
        /// </summary>
        private static List<SelectListItem> ToSourceList(IEnumerable<WorkItemFieldDefinition> fields, string selectedSource)
        {
            // The default is selected only when no source is saved. A saved reference name that
            // matches no field leaves every entry unselected.
            var sources = new List<SelectListItem> { new SelectListItem { Text = Resources.Default, Value = string.Empty, Selected = string.IsNullOrEmpty(selectedSource) } };
            sources.AddRange(fields.Select(f => new SelectListItem { Text = f.Name, Value = f.ReferenceName, Selected = f.ReferenceName == selectedSource }));
            return sources;
        }
    }
}
