/*
 * Builds planned backlog points for the sunset graph. Unlike the budget, CCF and EVM graph
 * services, it also takes an area id.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.SunsetGraph
{
    /// <summary>
    /// Sunset graph service interface.
    /// </summary>
    public interface ISunsetGraphService
    {
        List<SunsetGraphPlannedBacklogPoint> BuildPointList(string projectName, string teamId, bool ignoreTeamClassification, int iterationId, int areaId);
    }
}
