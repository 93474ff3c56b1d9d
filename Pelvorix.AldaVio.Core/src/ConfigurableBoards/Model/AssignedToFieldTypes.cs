/*
 * Display choices for the assigned-to field: hidden, avatar or initials with or without full name,
 * or the name alone.
 */
namespace Pelvorix.AldaVio.Core.ConfigurableBoards.Model
{
    public enum AssignedToFieldTypes
    {
        DontShow,
        AvatarOnly,
        InitialsOnly,
        AvatarWithFullName,
        InitialsWithFullName,
        FullNameOnly
    }
}
