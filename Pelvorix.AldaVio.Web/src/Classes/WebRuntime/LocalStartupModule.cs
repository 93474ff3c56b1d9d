/*
 * On every authentication step, replaces the request's user with a forms identity. The identity is
 * built from the configured server URL and the TfsDebugUserName and TfsDebugUserPassword app
 * settings, then wrapped in a principal with no roles. Any exception while building it is caught,
 * and the request's user is then left as it was.
 */
using System;
using System.Configuration;
using System.Security.Principal;
using System.Web;
using Microsoft.TeamFoundation.WebAccess.Common;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    public class LocalStartupModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            context.AuthenticateRequest += OnEnter;
        }

        public void Dispose()
        {
        }

        private void OnEnter(object sender, EventArgs e)
        {
            var httpApplication = (HttpApplication)sender;
            var httpContext = httpApplication.Context;

            try
            {
                var tfsUrl = TSWAConfiguration.Current.DefaultTfsLocator.ServerUrl.ToString();
                var userName = ConfigurationManager.AppSettings["TfsDebugUserName"];
                var password = ConfigurationManager.AppSettings["TfsDebugUserPassword"];

                httpContext.User = new GenericPrincipal(TSWAAuthenticationTicket.CreateFormsIdentity(tfsUrl, userName, password), new string[0]);
            }
            catch (Exception)
            {
            }
        }
    }
}
