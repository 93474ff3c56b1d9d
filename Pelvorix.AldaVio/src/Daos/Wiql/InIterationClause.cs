/*
 * Builds a WIQL fragment that limits both link ends, Source and Target, to exactly one iteration
 * path.
 */
namespace Pelvorix.AldaVio.Daos.Wiql
{
    public class InIterationClause : IIterationClause
    {
        public string IterationPath { get; set; }

        public InIterationClause(string iterationPath)
        {
            IterationPath = iterationPath;
        }

        public override string ToString()
        {
            // Single quotes are doubled, so Team's becomes Team''s inside the quoted literal. The
            // trailing space lets another clause follow.
            return string.Format("AND [Source].[System.IterationPath] = '{0}' AND [Target].[System.IterationPath] = '{0}' "
                                    , IterationPath.Replace("'", "''"));
        }
    }
}
