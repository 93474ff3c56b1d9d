/*
 * Keeps the web context in the current HTTP request's Items, so this singleton holds no state of
 * its own and each request sees only its own context.
 */
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.Server.WebAccess;

namespace Pelvorix.AldaVio.Domain.Models.Context
{
    [Castle.Core.Singleton]
    public class WebContextProvider : IContextProvider, IContextInitializer
    {
        private const string Tfswebcontext = "tfsWebContext";
        public TfsWebContext WebContext {
            get { return (TfsWebContext)System.Web.HttpContext.Current.Items[Tfswebcontext]; }
            set { System.Web.HttpContext.Current.Items[Tfswebcontext] = value; }
        }

        public IVssRequestContext RequestContext => ((Microsoft.TeamFoundation.Server.WebAccess.WebContext)WebContext).TfsRequestContext;
    }
}
