/*
 * Connects the team members widget to the generic IWidget contract. Every entry point parses the
 * raw configuration string into a TeamMembersConfiguration with WidgetConfigurationReader and then
 * routes it. Editor model and refresh requests go to the editor service, and display data goes to
 * the widget service. The fixed name properties give the widget type key and the editor and
 * display view names.
 */
using Pelvorix.AldaVio.Core.Widget;
using Pelvorix.AldaVio.Core.Widget.TeamMembers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public class TeamMembersWidget : IWidget
    {
        private readonly ITeamMembersWidgetService teamMembersWidgetService;
        private readonly ITeamMembersEditorService teamMembersEditorService;
        private readonly WidgetConfigurationReader widgetConfigurationReader;

        public TeamMembersWidget
            (ITeamMembersWidgetService teamMembersWidgetService,
            ITeamMembersEditorService teamMembersEditorService,
            WidgetConfigurationReader widgetConfigurationReader)
        {
            this.teamMembersWidgetService = teamMembersWidgetService;
            this.teamMembersEditorService = teamMembersEditorService;
            this.widgetConfigurationReader = widgetConfigurationReader;
        }

        public string WidgetType => "TeamMembers";

        public string EditorName => "TeamMembersWidgetEditor";

        public string ViewName => "TeamMembersWidget";

        public object GetEditorViewModel(string configuration)
        {
            var teamMembersConfig = widgetConfigurationReader.Read<TeamMembersConfiguration>(configuration);
            return teamMembersEditorService.GetEditorViewModel(teamMembersConfig);
        }

        /// <summary>
        /// Each call parses anew; nothing from an earlier parse is kept between calls.
        /// </summary>
        public object GetData(string configuration)
        {
            var teamMembersConfig = widgetConfigurationReader.Read<TeamMembersConfiguration>(configuration);
            return teamMembersWidgetService.GetData(teamMembersConfig);
        }

        /// <summary>
        /// Unlike the project name widget, refresh uses the editor service's own refresh method
        /// rather than coming back through GetEditorViewModel; with TeamMembersEditorService both
        /// paths produce the same model.
        /// </summary>
        public object RefreshWidgetEditorData(string configuration)
        {
            var teamMembersConfig = widgetConfigurationReader.Read<TeamMembersConfiguration>(configuration);
            return teamMembersEditorService.RefreshWidgetEditorData(teamMembersConfig);
        }

        /// <summary>
        /// Parsing only: returns the typed configuration as its base WidgetConfiguration without
        /// calling either service.
        /// </summary>
        public WidgetConfiguration GetConfiguration(string configuration)
        {
            return widgetConfigurationReader.Read<TeamMembersConfiguration>(configuration);
        }
    }
}
