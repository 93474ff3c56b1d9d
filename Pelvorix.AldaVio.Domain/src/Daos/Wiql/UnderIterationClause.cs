/*
 * Restricts both link ends to the subtree under an iteration path, optionally narrowed to specific
 * iteration ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    public class UnderIterationClause : IIterationClause
    {
        /// <summary>
        /// Supplies an empty id list, so ToString emits only the path test.
        /// </summary>
        public UnderIterationClause( string iterationPath )
            : this( iterationPath, new List<int>() )
        {
        }

        public UnderIterationClause( string iterationPath, IEnumerable<int> includedIterations )
        {
            IterationPath = iterationPath;
            this.includedIterations = includedIterations;
        }

        /// <summary>
        /// IterationPath has a public setter and is read when ToString runs, so changing it after
        /// construction changes the emitted text.
        /// </summary>
        public string IterationPath { get; set; }

        public override string ToString()
        {
            string iterationClause = String.Format( "AND [Source].[System.IterationPath] under '{0}' AND [Target].[System.IterationPath] under '{0}' ", IterationPath.Replace( "'", "''" ) );
            // Ids are added only when present, and each is formatted with invariant culture and
            // applied to both ends; for example, ids 7 and 9 give "in (7,9)".
            if ( !includedIterations.Any() )
                return iterationClause;
            IEnumerable<string> ids = includedIterations.Select( iteration => iteration.ToString( CultureInfo.InvariantCulture ) );
            return iterationClause + String.Format( "AND [Source].[System.IterationId] in ({0}) AND [Target].[System.IterationId] in ({0}) ", string.Join( ",", ids.ToArray() ) );
        }

        private readonly IEnumerable<int> includedIterations;
    }
}
