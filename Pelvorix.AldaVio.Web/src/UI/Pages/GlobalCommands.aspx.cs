/*
 * Page method that runs a global command named by the client. It refuses to run when the user
 * context has no current moniker, throwing with the session-expired message. Otherwise it resolves
 * the command by name from the container and passes the raw parameters. Any exception is logged
 * with the command name and parameters, then rethrown to the caller.
 */
using System;
using System.Web;
using System.Web.Management;
using System.Web.Services;
using System.Web.UI;
using log4net;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Classes.Commands;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.UI.Pages
{
    public partial class GlobalCommands : Page
    {
        private readonly static ILog Logger = LogManager.GetLogger("AldaVioLoggerSpecific");

        [WebMethod]
        public static void Execute(string commandName, string parameters)
        {
            var userContext = ClientContainer.Instance.Resolve<IUserContext>();

            if (userContext.CurrentMoniker == null)
                throw new ApplicationException(Pelvorix.AldaVio.Domain.Properties.Resources.SessionExpired);
            
            try
            {
                ClientContainer.Instance.Resolve<IGlobalCommand>(commandName).Execute(parameters);
            }
            catch (Exception ex)
            {
                Logger.Error(String.Format("An error occured while executing global command {0} with parameters {1}", commandName, parameters), ex);
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }
    }
}
