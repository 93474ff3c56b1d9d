/*
 * Builds budget graph data for one iteration of a project and team.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Services.SunsetGraph
{
    public interface IBudgetGraphService
    {
        BudgetGraphModel BuildGraphData(string projectName, string teamId, bool ignoreTeamClassification, int iterationId);
    }
}
