namespace Pelvorix.AldaVio.Services.Configuration.ColumnsItems
{
    /// <summary>
    /// Allowed values for assignee restriction.
    /// </summary>
    public enum AssigneeRestrictionType
    {
        /// <summary>
        /// All restriction.
        /// </summary>
        All,

        /// <summary>
        /// Assigned restriction.
        /// </summary>
        Assigned,

        /// <summary>
        /// Unassigned restriction.
        /// </summary>
        Unassigned
    }
}
