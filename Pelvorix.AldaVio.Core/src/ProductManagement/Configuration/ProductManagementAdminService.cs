using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Core.ProductManagement.Configuration
{
    /// <summary>
    /// Reads and writes the product management settings of a project. A project is configured
    /// once its feature (second-level) type is set, and uses three levels once its initiative
    /// (top-level) type is set too.
    /// </summary>
    public class ProductManagementAdminService : IProductManagementAdminService
    {
        private readonly ITfsStorage _storage;
        private readonly IProjectDao _projectDao;
        private readonly IWorkItemDefinitionService _workItemDefinitionService;
        /// <summary>
        /// Set here rather than injected, so every type's selectability in ToOptions comes from
        /// this rule.
        /// </summary>
        private readonly IWorkItemSelectabilityRule _selectabilityRule = new NoRestrictionWorkItemSelectabilityRule();

        public ProductManagementAdminService(ITfsStorage storage, IProjectDao projectDao, IWorkItemDefinitionService workItemDefinitionService)
        {
            _storage = storage;
            _projectDao = projectDao;
            _workItemDefinitionService = workItemDefinitionService;
        }

        public bool AnyProjectConfigured()
        {
            // Reads the settings of each project in turn and stops at the first configured one.
            return _projectDao.GetAllProjects().Any(project => IsConfigured(new Guid(project.Guid)));
        }

        public bool IsConfigured(Guid projectGuid)
        {
            // A feature type of only whitespace counts as not configured.
            return !string.IsNullOrWhiteSpace(GetSettings(projectGuid).FeatureWorkItemType);
        }

        public bool IsConfigured(string projectName)
        {
            return !string.IsNullOrWhiteSpace(GetSettings(projectName).FeatureWorkItemType);
        }

        public bool IsThreeLevelConfiguration(Guid projectGuid)
        {
            var settings = GetSettings(projectGuid);
            // An initiative type set without a feature type does not make three levels.
            return !string.IsNullOrWhiteSpace(settings.FeatureWorkItemType) && !string.IsNullOrWhiteSpace(settings.InitiativeWorkItemType);
        }

        public bool ShowStatisticsOnTopLevel(Guid projectGuid)
        {
            return GetSettings(projectGuid).ShowInitiativeStatistic;
        }

        public bool ShowOverallStatisticsOnTopLevel(Guid projectGuid)
        {
            return GetSettings(projectGuid).ShowInitiativeOverallStatistic;
        }

        public bool ShowEffortStatistics(Guid projectGuid)
        {
            return GetSettings(projectGuid).ShowEffortStatistics;
        }

        public bool ShowBusinessValueStatistics(Guid projectGuid)
        {
            return GetSettings(projectGuid).ShowBusinessValueStatistics;
        }

        /// <summary>
        /// Every work item type of the project is offered on each level, with the stored choice
        /// marked as selected.
        /// </summary>
        public ProductManagementAdminModel GetProductManagementAdminModel(string projectName)
        {
            var project = _projectDao.GetProject(projectName);
            var settings = new ProductManagementSettings(_storage, project.Guid);
            var types = _workItemDefinitionService.GetTypeDefinitions(new Guid(project.Guid)).ToList();
            // Child types match by exact name. The list is read once, before the options are
            // built.
            var childTypes = settings.FeatureChildrenWorkItemTypes;

            // Each level offers every type of the project, so one type can be selected on several
            // levels.
            return new ProductManagementAdminModel
            {
                TopLevelWorkItemOptions = ToOptions(types, name => name == settings.InitiativeWorkItemType),
                SecondLevelWorkItemOptions = ToOptions(types, name => name == settings.FeatureWorkItemType),
                ChildWorkItemOptions = ToOptions(types, name => childTypes.Contains(name)),
                ShowStatisticsOnTopLevel = settings.ShowInitiativeStatistic,
                ShowOverallStatisticsOnTopLevel = settings.ShowInitiativeOverallStatistic,
                ShowEffortStatistics = settings.ShowEffortStatistics,
                ShowBusinessValueStatistics = settings.ShowBusinessValueStatistics
            };
        }

        public ProductManagementGeneralConfiguration GetGeneralConfiguration(string projectName)
        {
            var settings = GetSettings(projectName);
            return new ProductManagementGeneralConfiguration
            {
                FeatureStartDateField = settings.FeatureStartDateField,
                FeatureEndDateField = settings.FeatureEndDateField
            };
        }

        public ProductManagementConfiguration GetProductManagementConfiguration(string project)
        {
            var settings = GetSettings(project);
            return new ProductManagementConfiguration
            {
                TopLevelWorkItemType = settings.InitiativeWorkItemType,
                SecondLevelWorkItemType = settings.FeatureWorkItemType,
                ChildWorkItemTypes = settings.FeatureChildrenWorkItemTypes,
                ShowStatisticsOnTopLevel = settings.ShowInitiativeStatistic,
                ShowOverallStatisticsOnTopLevel = settings.ShowInitiativeOverallStatistic,
                ShowEffortStatistics = settings.ShowEffortStatistics,
                ShowBusinessValueStatistics = settings.ShowBusinessValueStatistics
            };
        }

        /// <summary>
        /// The second-level type is required, since it is what makes the project configured; an
        /// empty top level stores the two-level hierarchy.
        /// </summary>
        public SaveResult SaveProjectConfiguration(string projectName, ProductManagementConfiguration productManagementConfiguration)
        {
            // Only the second level is required, and no type is checked against the project's
            // types.
            if (string.IsNullOrWhiteSpace(productManagementConfiguration.SecondLevelWorkItemType))
            {
                return new SaveResult { Success = false, Message = Resources.ChooseFeatureWorkItemType };
            }

            // The check above comes before any setting is assigned, so a rejected save changes
            // nothing.
            var settings = GetSettings(projectName);
            // An empty top level is stored as is, which makes IsThreeLevelConfiguration false.
            settings.InitiativeWorkItemType = productManagementConfiguration.TopLevelWorkItemType;
            settings.FeatureWorkItemType = productManagementConfiguration.SecondLevelWorkItemType;
            // The stored child types are replaced as a whole, not merged.
            settings.FeatureChildrenWorkItemTypes = productManagementConfiguration.ChildWorkItemTypes;
            settings.ShowInitiativeStatistic = productManagementConfiguration.ShowStatisticsOnTopLevel;
            settings.ShowInitiativeOverallStatistic = productManagementConfiguration.ShowOverallStatisticsOnTopLevel;
            settings.ShowEffortStatistics = productManagementConfiguration.ShowEffortStatistics;
            settings.ShowBusinessValueStatistics = productManagementConfiguration.ShowBusinessValueStatistics;

            return new SaveResult { Success = true, Message = Resources.ConfigurationHasBeenSaved };
        }

        public SaveResult SaveGeneralConfiguration(string project, ProductManagementGeneralConfiguration generalConfiguration)
        {
            // The date fields are not validated, and this save always reports success.
            var settings = GetSettings(project);
            settings.FeatureStartDateField = generalConfiguration.FeatureStartDateField;
            settings.FeatureEndDateField = generalConfiguration.FeatureEndDateField;

            return new SaveResult { Success = true, Message = Resources.ConfigurationHasBeenSaved };
        }

        private IList<SelectableWorkItemType> ToOptions(IEnumerable<IWorkItemTypeDefinition> types, Func<string, bool> isSelected)
        {
            // The rule is evaluated twice for each type and level.
            return types.Select(type => new SelectableWorkItemType
                {
                    Name = type.Name,
                    IsSelectable = _selectabilityRule.IsSelectable(type),
                    UnSelectableReason = _selectabilityRule.UnSelectableReason(type),
                    IsSelected = isSelected(type.Name)
                })
                .ToList();
        }

        private ProductManagementSettings GetSettings(string projectName)
        {
            return new ProductManagementSettings(_storage, _projectDao.GetProject(projectName).Guid);
        }

        private ProductManagementSettings GetSettings(Guid projectGuid)
        {
            return new ProductManagementSettings(_storage, projectGuid.ToString());
        }
    }
}
