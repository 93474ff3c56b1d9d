/*
 * Holds one team field value and whether its children are included.
 */
namespace Pelvorix.AldaVio.Domain.Services.Team
{
    public interface ITeamFieldValue
    {
        string Value { get; }

        bool IncludeChildren { get; }
    }
}
