/*
 * Renders a WIQL fragment that requires both the source and the target work item to be in one of
 * the given area IDs; the leading AND lets it follow an earlier condition.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    public class SourceTargetInAreaClause : IAreaClause
    {
        private readonly List<int> _areaIds;
        
        public SourceTargetInAreaClause(int areaId)
        {
            _areaIds = new List<int>{areaId};
        }

        public SourceTargetInAreaClause(List<int> areaIds)
        {
            _areaIds = areaIds;
        }

        public override string ToString()
        {
            // Invariant culture keeps the IDs as plain digits; for IDs 5 and 7, both lists render
            // as IN (5,7).
            var areaIdsAsStr = _areaIds.Select(e => e.ToString(CultureInfo.InvariantCulture));
            return
                    $"AND [Source].[System.AreaId] IN ({string.Join(",", areaIdsAsStr.ToArray())}) AND [Target].[System.AreaId] IN ({string.Join(",", areaIdsAsStr.ToArray())}) ";
        }
    }
}
