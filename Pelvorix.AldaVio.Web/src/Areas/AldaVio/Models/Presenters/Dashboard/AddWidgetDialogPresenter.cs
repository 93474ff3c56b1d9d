/*
 * Builds the fixed catalog of dashboard widgets offered by the add-widget dialog, grouped into
 * three lists: progress monitoring, project stats and budget monitoring. Each item pairs a
 * localized title and description from Resources with a literal ImageClass string and a WidgetType
 * value. Only one value depends on runtime state: the feature status item's CanAdd, which asks the
 * product management admin service whether any project is configured. Every call builds a new view
 * model, so changes a caller makes to one result never reach another.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    using System.Collections.Generic;

    using global::Pelvorix.AldaVio.Core.ProductManagement.Configuration;

    using global::Pelvorix.AldaVio.Domain.Properties;

    using global::Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

    /// <summary>
    /// Holds no state besides the injected service, so one instance can serve any number of calls.
    /// </summary>
    public class AddWidgetDialogPresenter : IAddWidgetDialogPresenter
    {
        /// <summary>
        /// Used only to decide whether the feature status widget may be added.
        /// </summary>
        private readonly IProductManagementAdminService productManagementAdminService;

        /// <summary>
        /// Stores the service as given; nothing here checks it, so a null service only fails later,
        /// when GetAddWidgetDialogViewModel reaches the feature status item.
        /// </summary>
        public AddWidgetDialogPresenter(IProductManagementAdminService productManagementAdminService)
        {
            // Kept read-only, so the same service answers every later call.
            this.productManagementAdminService = productManagementAdminService;
        }

        /// <summary>
        /// Builds the whole catalog in one object initializer, and each list keeps the order in
        /// which its items are written. It makes exactly one service call per invocation, so the
        /// feature status CanAdd flag reflects the configuration at the moment the dialog model is
        /// built.
        /// </summary>
        public AddWidgetDialogViewModel GetAddWidgetDialogViewModel()
        {
            // The three list properties are set here by name, and a new item must go into the
            // right one, because each list is a separate group.
            AddWidgetDialogViewModel viewModel =
                new AddWidgetDialogViewModel
                    {
                        ProgressMonitoringWidgets = new List<AddWidgetDialogItemViewModel>
                            {
                                new AddWidgetDialogItemViewModel
                                {
                                    // ImageClass values are plain literal strings, not resources,
                                    // so they stay the same in every culture while Title and
                                    // Description follow the current resource culture.
                                    Title = Resources.HourBurndown,
                                    Description = Resources.HourBurndownWidgetDescription,
                                    ImageClass = "hourBurndown",
                                    Type = WidgetType.HourBurndownChart
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.StoryPointBurndown,
                                    Description =
                                        Resources.StoryPointBurndownWidgetDescription,
                                    ImageClass = "storyPointBurndown",
                                    Type = WidgetType.StoryPointBurndownChart
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.VelocityChart,
                                    Description =
                                        Resources.VelocityChartWidgetDescription,
                                    ImageClass = "velocityChart",
                                    Type = WidgetType.VelocityChart
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.SunsetGraph,
                                    Description = Resources.SunsetGraphWidgetDescription,
                                    ImageClass = "sunsetGraph",
                                    Type = WidgetType.SunsetGraph
                                }
                            },
                        ProjectStatsuWidgets = new List<AddWidgetDialogItemViewModel>
                            {
                                new AddWidgetDialogItemViewModel
                                {
                                    // Project stats group, held in the ProjectStatsuWidgets
                                    // property. Work item list and sprint goal set neither CanAdd
                                    // nor Version, so they keep the view model's defaults; the
                                    // later items set Version = 2. Feature status builds its title
                                    // and description with string.Format, putting
                                    // Resources.Features into the format strings, and takes its
                                    // CanAdd from the service. Team members, project name and
                                    // project status set CanAdd = true outright.
                                    Title = Resources.WorkItemListWidgetTitle,
                                    Description = Resources.WorkItemListWidgetDescription,
                                    ImageClass = "workItemList",
                                    Type = WidgetType.WorkItemList
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.SprintGoalWidgetTitle,
                                    Description = Resources.SprintGoalWidgetDescription,
                                    ImageClass = "sprintGoal",
                                    Type = WidgetType.SprintGoal
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.StoriesStatusWidgetTitle,
                                    Description = Resources.StoriesStatusWidgetDescription,
                                    ImageClass = "storiesStatusList",
                                    Type = WidgetType.WorkItemStatus,
                                    Version = 2
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = string.Format(Resources.FeatureStatusWidgetEx, Resources.Features),
                                    Description = string.Format(Resources.FeatureStatusWidgetDescription, Resources.Features),
                                    ImageClass = "featuresStatusList",
                                    Type = WidgetType.FeatureStatus,
                                    CanAdd = this.productManagementAdminService.AnyProjectConfigured(),
                                    Version = 2
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.TeamMembersWidgetTitle,
                                    Description = Resources.TeamMembersWidgetDescription,
                                    ImageClass = "teamMembers",
                                    Type = WidgetType.TeamMembers,
                                    CanAdd = true,
                                    Version = 2
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.ProjectNameWidgetTitle,
                                    Description = Resources.ProjectNameWidgetDescription,
                                    ImageClass = "projectTitle",
                                    Type = WidgetType.ProjectName,
                                    CanAdd = true,
                                    Version = 2
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.ProjectStatusWidgetTitle,
                                    Description = Resources.ProjectStatusWidgetDescription,
                                    ImageClass = "projectStatus",
                                    Type = WidgetType.ProjectStatus,
                                    CanAdd = true,
                                    Version = 2
                                }
                            },
                        BudgetMonitoringWidgets = new List<AddWidgetDialogItemViewModel>
                            {
                                new AddWidgetDialogItemViewModel
                                {
                                    // Budget monitoring group of three items; none sets CanAdd or
                                    // Version, so all keep the view model defaults.
                                    Title = Resources.Budget,
                                    Description = Resources.BudgetGraphWidgetDescription,
                                    ImageClass = "budgetGraph",
                                    Type = WidgetType.BudgetGraph
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.SunsetCCF,
                                    Description = Resources.CCFGraphWidgetDescription,
                                    ImageClass = "ccfGraph",
                                    Type = WidgetType.SunsetCCF
                                },
                                new AddWidgetDialogItemViewModel
                                {
                                    Title = Resources.SunsetEVM,
                                    Description = Resources.EVMMatrixWidgetDescription,
                                    ImageClass = "evmMatrix",
                                    Type = WidgetType.SunsetEVM
                                }
                            }
                    };
            // Returns the freshly built instance; nothing is cached between calls.
            return viewModel;
        }
    }
}
