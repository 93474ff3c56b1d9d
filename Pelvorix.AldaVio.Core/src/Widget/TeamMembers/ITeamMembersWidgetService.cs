/*
 * Builds the team members widget's view model from its configuration.
 */
namespace Pelvorix.AldaVio.Core.Widget.TeamMembers
{
    public interface ITeamMembersWidgetService
    {
        TeamMembersWidgetViewModel GetData(TeamMembersConfiguration widgetConfiguration);
    }
}
