/*
 * Produces story point burndown chart data for a backlog and area within a project and team.
 */
using Pelvorix.AldaVio.Domain.Daos;

namespace Pelvorix.AldaVio.Domain.Services
{
    public interface IStoryPointBurndownService
    {
        CategorizedChartData GetStoryPointBurndownPoints(string projectName, string teamId, bool ignoreTeamClassification, int backlogId, int areaId);
    }
}
