/*
 * Builds velocity chart data across the listed iteration ids for one area, project and team.
 */
using Pelvorix.AldaVio.Domain.Daos;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services
{
    public interface IVelocityChartService
    {
        CategorizedChartData GetChartData(string project, string team, bool ignoreTeamClassification, List<int> iterations, int areaId);
    }
}
