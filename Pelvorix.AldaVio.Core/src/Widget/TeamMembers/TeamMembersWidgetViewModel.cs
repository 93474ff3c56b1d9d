using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Widget.TeamMembers
{
    /// <summary>
    /// The members to show, the remaining work assigned to no one, and the configuration's display
    /// choices.
    /// </summary>
    public class TeamMembersWidgetViewModel
    {
        public TeamMembersWidgetViewModel()
        {
            Members = new List<TeamMemberItem>();
        }

        public List<TeamMemberItem> Members { get; set; }

        public decimal UnassignedHours { get; set; }

        public bool ShowRole { get; set; }

        public bool ShowAllocationHours { get; set; }

        public bool ShowAllocationPercentage { get; set; }

        public bool ShowUnassignedHours { get; set; }
    }
}
