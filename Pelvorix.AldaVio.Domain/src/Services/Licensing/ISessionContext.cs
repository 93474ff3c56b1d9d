/*
 * Names the project, team and user of the current session and is passed to license validation.
 */
namespace Pelvorix.AldaVio.Domain.Services.Licensing
{
    public interface ISessionContext
    {
        string Project { get; }

        string Team { get; }

        string User { get; }
    }
}
