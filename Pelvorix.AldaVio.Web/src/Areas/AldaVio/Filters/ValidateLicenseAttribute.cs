/*
 * An MVC action filter that blocks an action unless the named feature is licensed and the current
 * project is activated. OnActionExecuting resolves the licensing service from ClientContainer and
 * gives the controller's TfsWebContext to the context initializer. It then runs the license check
 * first and the project-activation check second, and the first redirect either one returns becomes
 * filterContext.Result, so the action does not run. When both checks pass,
 * ViewData["ShowBuyButton"] records whether the feature's license is a trial. The controller must
 * be a TfsController, or the cast throws.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Core.Configuration;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Tfs;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using System;
using System.Web.Mvc;
using System.Web.Routing;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Filters
{
    public class ValidateLicenseAttribute : ActionFilterAttribute
    {
        private readonly string _featureId;

        public ValidateLicenseAttribute(string featureId)
        {
            _featureId = featureId;
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // A licensing service is resolved on every request, since the attribute itself holds
            // only the feature id.
            var licensingService = ClientContainer.Instance.Resolve<ILicensingService>();
            var tfsWebContext = ((TfsController)filterContext.Controller).TfsWebContext;

            // This assignment happens before any check, so the context is set for this request
            // even when the filter redirects.
            ClientContainer.Instance.Resolve<IContextInitializer>().WebContext = tfsWebContext;

            var invalidLicenseResult = ShouldRedirectToInvalidLicense(tfsWebContext, licensingService, _featureId);
            if(invalidLicenseResult == null)
            {
                // Activation is checked only when the license check returned no redirect,
                // including when no feature id was given.
                invalidLicenseResult = VerifyProjectActivation(tfsWebContext.CurrentProjectGuid);                
            }

            // A null result at this point means both checks passed, so the action runs normally.
            if(invalidLicenseResult == null)
                filterContext.Controller.ViewData["ShowBuyButton"] = licensingService.IsTrialLicense(_featureId);
            else
                filterContext.Result = invalidLicenseResult;
        }

        private RedirectToRouteResult VerifyProjectActivation(Guid currentProjectGuid)
        {
            var activatedProjectsRepository = ClientContainer.Instance.Resolve<IActivatedProjectsRepository>();
            var activation = activatedProjectsRepository.GetAllActivatedProjects();

            return ProjectActivated(currentProjectGuid, activation) ? null : ShouldRedirectToProjectNotActivated();
        }

        private static bool ProjectActivated(Guid currentProjectGuid, ProjectActivation activation)
        {
            // When project activation is switched off, every project passes; otherwise the current
            // project's Guid must be in the activated list.
            return !activation.EnableProjectActivation || activation.ActivatedProjects.Contains(currentProjectGuid);
        }

        private RedirectToRouteResult ShouldRedirectToProjectNotActivated()
        {
            var result = new RouteValueDictionary
            {
                { "controller", "ProjectNotActivated" },
                { "action", FeatureConstants.GetFeatureConstant(_featureId) }
            };
            // A blank or whitespace feature id yields null, so an unactivated project is still let
            // through when no feature is named.
            return string.IsNullOrWhiteSpace(_featureId) ? null : new RedirectToRouteResult(result);
        }

        private static RedirectToRouteResult ShouldRedirectToInvalidLicense(TfsWebContext tfsWebContext, ILicensingService licensingService, string featureId)
        {
            // A null or empty feature id skips license validation entirely.
            if (string.IsNullOrEmpty(featureId)) return null;

            try
            {
                var tfsSessionContext = new TfsSessionContext()
                {
                    Project = tfsWebContext.Project.Name,
                    Team = tfsWebContext.TfsRequestContext.GetRequestTeamOrDefault().Name,
                    User = tfsWebContext.CurrentUserIdentity.UniqueName
                };

                // When Validate returns false, control falls through to the generic InvalidLicense
                // redirect below. Exceptions other than NumberOfUsersExceededException propagate
                // to the caller.
                if (licensingService.Validate(featureId, tfsSessionContext)) return null;
            }
            catch (NumberOfUsersExceededException)
            {
                // The user-limit case routes to the fixed NumberOfUsersExceeded action and passes
                // the feature constant as a separate "feature" route value.
                return new RedirectToRouteResult(new RouteValueDictionary
                {
                    {"controller", "InvalidLicense"},
                    {"action", "NumberOfUsersExceeded" },
                    {"feature" , FeatureConstants.GetFeatureConstant(featureId) }
                });
            }

            // For an ordinary validation failure, the feature constant is used as the action name
            // itself.
            return new RedirectToRouteResult(new RouteValueDictionary
            {
                { "controller", "InvalidLicense" },
                { "action", FeatureConstants.GetFeatureConstant(featureId) }
            });
        }
    }
}
