/*
 * Produces hour burndown chart data for a backlog and area. One overload takes a project name; the
 * other takes an IProject plus an optional calculateFirstDayOnly flag.
 */
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services
{
    public interface IHourBurndownService
    {
        CategorizedChartData GetHourBurndownPoints(string projectName, string teamId, bool ignoreTeamClassification, int backlogId, int areaId);

        /// <summary>
        /// calculateFirstDayOnly is false unless the caller passes it.
        /// </summary>
        CategorizedChartData GetHourBurndownPoints(IProject project, string teamId, bool ignoreTeamClassification, int backlogId, int areaId, bool calculateFirstDayOnly = false);
    }
}
