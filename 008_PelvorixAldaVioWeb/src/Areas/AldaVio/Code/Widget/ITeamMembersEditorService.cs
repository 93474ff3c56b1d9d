using Pelvorix.AldaVio.Core.Widget.TeamMembers;
using System.Diagnostics.CodeAnalysis;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// Builds the editor model for the team members widget and refreshes it when the configuration
    /// changes.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public interface ITeamMembersEditorService
    {
        object GetEditorViewModel(TeamMembersConfiguration teamMembersConfig);
        object RefreshWidgetEditorData(TeamMembersConfiguration teamMembersConfig);
    }
}
