/*
 * Holds a team's settings: a backlog iteration node id that may be null, iteration paths, and team
 * field values with their field's reference name and default value.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.Team
{
    public interface ITeamSetting
    {
        int? BacklogIterationNodeId { get; }

        IEnumerable<string> IterationPaths { get; }

        bool ShouldIncludeChildren(string projectName);

        IEnumerable<ITeamFieldValue> TeamFieldValues { get; }

        string TeamFieldReferenceName { get; }

        string TeamFieldDefaultValue { get; }
    }
}
