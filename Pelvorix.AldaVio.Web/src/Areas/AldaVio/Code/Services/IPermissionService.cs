/*
 * Decides whether the current request may proceed by running a permission check against the
 * framework security namespace, through the request context held by the context provider; a failed
 * check becomes false instead of an exception.
 */
using Microsoft.TeamFoundation.Framework.Common;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Models.Context;
using System;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public interface IPermissionService
    {
        bool HasPermission(ControllerBase controller);
    }

    public class PermissionService : IPermissionService
    {
        private readonly IContextProvider contextProvider;

        public PermissionService(IContextProvider contextProvider)
        {
            this.contextProvider = contextProvider;
        }

        public bool HasPermission(ControllerBase controller)
        {
            if (contextProvider == null)
                throw new System.InvalidOperationException("ContextProvider not set in PermissionService");

            var requestContext = contextProvider.RequestContext;

            var securityService = requestContext.GetService<TeamFoundationSecurityService>();
            var rootNamespace = securityService.GetSecurityNamespace(requestContext, FrameworkSecurity.FrameworkNamespaceId);


            try
            {
                // The code relies on CheckPermission throwing when the check fails, so reaching
                // return true means it passed; any exception caught below, not only a denial,
                // makes the result false.
                rootNamespace.CheckPermission(requestContext, FrameworkSecurity.FrameworkNamespaceToken, 2, true);

                return true;
            }
            catch (Exception exception)
            {
                // Logging needs a TfsController; for any other controller the exception is dropped
                // without a log entry.
                var tfsController = controller as TfsController;

                if (tfsController != null) tfsController.LogException(exception);

                return false;
            }
        }
    }
}
