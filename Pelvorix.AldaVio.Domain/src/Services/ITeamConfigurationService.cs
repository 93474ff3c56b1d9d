/*
 * Declares lookups for a project's teams and for team iteration and area nodes or their integer
 * ids. Every lookup takes a WorkItemTracking Project, and most also take a team id string.
 */
#region
using System.Collections.Generic;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
#endregion

namespace Pelvorix.AldaVio.Domain.Services
{
    public interface ITeamConfigurationService
    {
        /// <summary>
        /// Returns a single Node, while FindTeamRootIterations returns a sequence; this overload
        /// has no ignoreTeamClassification flag.
        /// </summary>
        Node          FindTeamRootIteration(Project project, string teamId);
        IEnumerable<Node> FindTeamRootIterations(Project project, string teamId, bool ignoreTeamClassification);
        IEnumerable<Node> FindTeamIterations(Project project, string teamId, bool ignoreTeamClassification);
        IEnumerable<Node> FindTeamAreas(Project project, string teamId, bool ignoreTeamClassification);
        IEnumerable<int>  FindTeamIterationIds(Project project);
        IEnumerable<int>  FindTeamIterationIds(Project project, string teamId);
        IEnumerable<TeamFoundationTeam> FindTeams(Project project);
        /// <summary>
        /// Both area id overloads return a concrete List&lt;int&gt;, whereas the iteration id
        /// lookups return IEnumerable&lt;int&gt;.
        /// </summary>
        List<int>         FindTeamAreaIds(Project project);
        List<int>         FindTeamAreaIds(Project project, string teamId, bool ignoreTeamClassification);
    }
}
