/*
 * Builds the list of sunset CCF points for one iteration of a project and team.
 */
using Pelvorix.AldaVio.Domain.Models;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.SunsetGraph
{
    public interface ISunsetCCFService
    {
        IList<SunsetCCFPoint> BuildPointList(string projectName, string teamId, bool ignoreTeamClassification, int iterationId);
    }
}
