/*
 * Builds the team members editor model. It copies the six display flags from the stored
 * configuration, then lets the shared editor service fill the common editor fields. Refreshing
 * simply rebuilds the model.
 */
using Pelvorix.AldaVio.Core.Widget.TeamMembers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public class TeamMembersEditorService : ITeamMembersEditorService
    {
        private readonly IWidgetEditorService widgetEditorService;
        public TeamMembersEditorService(IWidgetEditorService widgetEditorService)
        {
            this.widgetEditorService = widgetEditorService;
        }

        public object GetEditorViewModel(TeamMembersConfiguration teamMembersConfig)
        {
            var vm = new TeamMembersEditorViewModel
            {
                ShowRole = teamMembersConfig.ShowRole,
                ShowAllocationHours = teamMembersConfig.ShowAllocationHours,
                ShowAllocationPercentage = teamMembersConfig.ShowAllocationPercentage,
                ShowUnassignedHours = teamMembersConfig.ShowUnassignedHours,
                HideMembersWithoutCapacity = teamMembersConfig.HideMembersWithoutCapacity,
                ActivateCapacityInfo = teamMembersConfig.ActivateCapacityInfo
            };

            // Runs after the flags are set and fills the base WidgetEditorViewModel fields from
            // the same configuration.
            widgetEditorService.FillBaseViewModel(teamMembersConfig, vm);

            return vm;
        }

        /// <summary>
        /// No state is cached between calls, so a refresh is just a fresh GetEditorViewModel with
        /// the given configuration.
        /// </summary>
        public object RefreshWidgetEditorData(TeamMembersConfiguration teamMembersConfig)
        {
            return GetEditorViewModel(teamMembersConfig);
        }
    }
}
