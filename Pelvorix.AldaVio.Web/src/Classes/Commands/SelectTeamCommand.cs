/*
 * Handles a global command that stores its whole parameter text as the active team in the user's
 * settings, with no parsing or checking.
 */
namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class SelectTeamCommand : IGlobalCommand
    {
        private readonly IUserContext userContext;

        public SelectTeamCommand(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        public void Execute(string parameters)
        {
            userContext.UserSettings.ActiveTeam = parameters;
        }
    }
}
