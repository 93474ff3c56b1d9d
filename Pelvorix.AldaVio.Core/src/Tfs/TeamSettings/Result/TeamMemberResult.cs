namespace Pelvorix.AldaVio.Core.Tfs.TeamSettings.Result
{
    /// <summary>
    /// Id is a string here, not a Guid.
    /// </summary>
    public class TeamMemberResult
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }
    }
}
