namespace Pelvorix.AldaVio.Core.Widget.TeamMembers
{
    /// <summary>
    /// One member of the team in the iteration. Hours are remaining work; the percentage is the
    /// assigned hours against the capacity.
    /// </summary>
    public class TeamMemberItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The activities of the member's capacity, comma-separated.
        /// </summary>
        public string Role { get; set; }

        public decimal Capacity { get; set; }

        public decimal AssignedHours { get; set; }

        public decimal AllocationPercentage { get; set; }
    }
}
