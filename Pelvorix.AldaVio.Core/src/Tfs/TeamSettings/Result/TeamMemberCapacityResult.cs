using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs.TeamSettings.Result
{
    /// <summary>
    /// One member's capacity in an iteration: the days off and the hours per day of each activity.
    /// </summary>
    public class TeamMemberCapacityResult
    {
        public TeamMemberResult TeamMember { get; set; }

        public List<DateRange> DaysOff { get; set; }

        public List<TeamMemberActivity> Activities { get; set; }
    }
}
