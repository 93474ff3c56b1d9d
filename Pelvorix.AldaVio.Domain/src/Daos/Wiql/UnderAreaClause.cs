/*
 * Restricts both link ends to the subtree under an area path, and optionally to a set of area ids.
 */
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    public class UnderAreaClause : IAreaClause
    {
        public UnderAreaClause( string areaPath, IEnumerable<int> includedAreas )
        {
            AreaPath = areaPath;
            this.includedAreas = includedAreas;
        }

        public string AreaPath { get; private set; }

        public override string ToString()
        {
            // includedAreas must not be null, because Any would throw. An AreaPath that is null
            // throws on Replace.
            string areaClause = string.Format( "AND [Source].[System.AreaPath] under '{0}' AND [Target].[System.AreaPath] under '{0}' ", AreaPath.Replace( "'", "''" ) );
            if ( !includedAreas.Any() )
                return areaClause;
            // Invariant culture keeps the ids free of locale formatting; for example, areas 3 and
            // 15 give "in (3,15)" for both Source and Target.
            IEnumerable<string> ids = includedAreas.Select( a => a.ToString( CultureInfo.InvariantCulture ) );
            return areaClause + string.Format( "AND [Source].[System.AreaId] in ({0}) AND [Target].[System.AreaId] in ({0}) ", string.Join( ",", ids.ToArray() ) );
        }

        private readonly IEnumerable<int> includedAreas;
    }
}
