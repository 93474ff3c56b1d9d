namespace Pelvorix.AldaVio.Core.Tfs.TeamSettings.Result
{
    /// <summary>
    /// An activity of a member, e.g. "Development", and the hours per day planned for it.
    /// </summary>
    public class TeamMemberActivity
    {
        public string Name { get; set; }

        public decimal CapacityPerDay { get; set; }
    }
}
