/*
 * Filters items by assignee. All is 0, so it is the enum's default value.
 */
namespace Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems
{
    public enum AssigneeRestrictionType
    {
        All = 0,
        Assigned = 1,
        Unassigned = 2,
    }
}
