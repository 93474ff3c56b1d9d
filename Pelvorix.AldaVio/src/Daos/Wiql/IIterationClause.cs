namespace Pelvorix.AldaVio.Daos.Wiql
{
    /// <summary>
    /// Type of the Iteration Type
    /// </summary>
    public interface IIterationClause
    {
        /// <summary>
        /// The path of an iteration
        /// </summary>
        string IterationPath { get; }
        /// <summary>
        /// The string representation of the clause.
        /// </summary>
        /// <returns>
        /// The string representation of the clause.
        /// </returns>
        string ToString();
    }
}
