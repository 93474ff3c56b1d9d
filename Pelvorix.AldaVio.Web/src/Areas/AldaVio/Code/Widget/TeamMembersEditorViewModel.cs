/*
 * Carries the team members widget's six on/off display settings to the editor view, one for one
 * with the matching TeamMembersConfiguration flags, alongside the shared editor fields.
 */
using Pelvorix.AldaVio.Core.Widget.TeamMembers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public class TeamMembersEditorViewModel : WidgetEditorViewModel
    {
        public bool ShowRole { get; set; }
        public bool ShowAllocationHours { get; set; }
        public bool ShowAllocationPercentage { get; set; }
        public bool ShowUnassignedHours { get; set; }
        public bool HideMembersWithoutCapacity { get; set; }
        public bool ActivateCapacityInfo { get; set; }
    }
}
