/*
 * Produces the team members widget editor's view model and its refreshed editor data, both
 * returned as object, from its configuration.
 */
using Pelvorix.AldaVio.Core.Widget.TeamMembers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public interface ITeamMembersEditorService
    {
        object GetEditorViewModel(TeamMembersConfiguration teamMembersConfig);
        object RefreshWidgetEditorData(TeamMembersConfiguration teamMembersConfig);
    }
}
