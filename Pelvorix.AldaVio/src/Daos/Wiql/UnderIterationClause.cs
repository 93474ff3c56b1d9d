/*
 * Builds a WIQL fragment that keeps both link ends under an iteration path. It can also exclude
 * specific iteration ids from both ends.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Daos.Wiql
{
    public class UnderIterationClause : IIterationClause
    {
        private readonly IEnumerable<int> excludedIterations;

        public string IterationPath { get; set; }

        /// <summary>
        /// Defaults to no exclusions, so ToString emits only the under clause.
        /// </summary>
        public UnderIterationClause(string iterationPath) : this(iterationPath, new List<int>()) {}

        public UnderIterationClause(string iterationPath, IEnumerable<int> excludedIterations)
        {
            IterationPath = iterationPath;
            this.excludedIterations = excludedIterations;
        }

        public override string ToString()
        {
            string iterationClause = string.Format("AND [Source].[System.IterationPath] under '{0}' AND [Target].[System.IterationPath] under '{0}' ", IterationPath.Replace("'", "''"));
            
            // With no excluded ids, the not-in clause is left out entirely.
            if (excludedIterations.Count() == 0)
                return iterationClause;

            var idClauses = excludedIterations
                                .Select(excludedIteration => excludedIteration.ToString());

            // For example, ids 5 and 12 join to "5,12", which gives not in (5,12) for both Source
            // and Target.
            var joinedClause = string.Join(",", idClauses.ToArray());

            return iterationClause + string.Format("AND [Source].[System.IterationId] not in ({0}) AND [Target].[System.IterationId] not in ({0})", joinedClause);
        }
    } 
}
