namespace Pelvorix.AldaVio.Daos.Wiql
{
    /// <summary>
    /// Type of the Area Type
    /// </summary>
    public interface IAreaClause
    {
        /// <summary>
        /// The path of an area
        /// </summary>
        string AreaPath { get; }
        /// <summary>
        /// The string representation of the clause.
        /// </summary>
        /// <returns>
        /// The string representation of the clause.
        /// </returns>
        /// <example>
        /// "[system.areapath = 'ProjectName\Area Name']"
        /// </example>
        string ToString();
    }
}
