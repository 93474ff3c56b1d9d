namespace Pelvorix.AldaVio.Daos.Wiql
{
    /// <summary>
    /// Indicates the possible structures of return.
    /// </summary>
    public enum QueryMode
    {
        /// <summary>
        /// The query mode is DirectLinks.
        /// </summary>
        DirectLinks,
        /// <summary>
        /// The query mode is Tree.
        /// </summary>
        Tree
    }
}
