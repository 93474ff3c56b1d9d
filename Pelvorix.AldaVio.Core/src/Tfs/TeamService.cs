using System;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// Gives a team with its members, as the team dao reads it.
    /// </summary>
    public class TeamService : ITeamService
    {
        private readonly ITeamDao teamDao;

        public TeamService(ITeamDao teamDao)
        {
            this.teamDao = teamDao;
        }

        public Team GetTeam(Guid teamId)
        {
            return teamDao.GetTeam(teamId);
        }
    }
}
