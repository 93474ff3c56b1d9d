namespace Pelvorix.AldaVio.Core.Widget.TeamMembers
{
    /// <summary>
    /// What the team members widget shows besides each member's name.
    /// </summary>
    public class TeamMembersConfiguration : WidgetConfiguration
    {
        public bool ShowRole { get; set; }

        public bool ShowAllocationHours { get; set; }

        public bool ShowAllocationPercentage { get; set; }

        public bool ShowUnassignedHours { get; set; }

        public bool HideMembersWithoutCapacity { get; set; }

        /// <summary>
        /// Reads the members' capacity for the iteration; without it every capacity is 0.
        /// </summary>
        public bool ActivateCapacityInfo { get; set; }
    }
}
