namespace Pelvorix.AldaVio.Daos.Wiql
{
    /// <summary>
    /// Take state clause to use with the repository
    /// </summary>
    public interface ICloakedStateClause
    {
        /// <summary>
        /// Take work item Type used to validate field if is valid for this work item type.
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// The string representation of the clause.
        /// </summary>
        /// <returns>
        /// The string representation of the clause.
        /// </returns>
        /// <example>
        /// "[system.state <> 'Deleted']"
        /// </example>
        string ToString();
    }
}
