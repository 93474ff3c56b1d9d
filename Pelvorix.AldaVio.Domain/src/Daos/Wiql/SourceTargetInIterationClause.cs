/*
 * Renders a WIQL fragment that requires both the source and the target work item to be in one of
 * the given iteration IDs; the leading AND lets it follow an earlier condition.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    public class SourceTargetInIterationClause : IIterationClause
    {
        private readonly List<int> _iterationIds;
        
        public SourceTargetInIterationClause(int iterationId)
        {
            _iterationIds = new List<int>{iterationId};
        }

        public SourceTargetInIterationClause(List<int> iterationIds)
        {
            // The caller's list is stored by reference, so later changes to it appear in the next
            // ToString result.
            _iterationIds = iterationIds;
        }

        public override string ToString()
        {
            // The same ID list fills both IN clauses, so the source and the target are checked
            // against one set.
            var iterationIdsAsStr = _iterationIds.Select(e => e.ToString(CultureInfo.InvariantCulture));
            return
                    $"AND [Source].[System.IterationId] IN ({string.Join(",", iterationIdsAsStr.ToArray())}) AND [Target].[System.IterationId] IN ({string.Join(",", iterationIdsAsStr.ToArray())}) ";
        }
    }
}
