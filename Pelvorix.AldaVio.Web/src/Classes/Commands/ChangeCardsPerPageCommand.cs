/*
 * Stores the cards-per-page count sent by the client in the user's settings; a non-integer
 * parameter makes int.Parse throw.
 */
namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class ChangeCardsPerPageCommand : IGlobalCommand
    {
        private readonly IUserContext userContext;

        public ChangeCardsPerPageCommand(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        public void Execute(string parameters)
        {
            userContext.UserSettings.CardsPerPage = int.Parse(parameters);
        }
    }
}
