/*
 * Builds a query fragment, beginning with AND so it can follow other conditions, that limits both
 * source and target items to one iteration path.
 */
namespace Pelvorix.AldaVio.Domain.Daos.Wiql
{
    public class InIterationClause : IIterationClause
    {
        string _iterationPath;

        public string IterationPath
        {
            get { return _iterationPath; }
            set { _iterationPath = value; }
        }

        public InIterationClause(string iterationPath)
        {
            IterationPath = iterationPath;
        }

        public override string ToString()
        {
            // Doubling single quotes stops a path like A'B from closing the quoted literal early;
            // a null path throws here.
            string iterationPath = IterationPath.Replace("'", "''");

            return string.Format("AND [Source].[System.IterationPath] = '{0}' " +
                "AND [Target].[System.IterationPath] = '{0}' ", iterationPath);
        }
    }
}
