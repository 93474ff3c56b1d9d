/*
 * Base class for the JSON API controllers in this area, sitting on the TFS web access Agile
 * controller. Before each action it URL-decodes string parameters, hands the current TFS web
 * context to the container's context initializer, runs the base setup, and then initializes the
 * application context with this controller and its BoardType. Errors thrown by actions become a
 * plain-text 500 response. Helpers build JSON results that GET requests may receive, optionally
 * with a chosen status code, and build an empty 400 response that carries its message in the
 * status description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess.Agile;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    public abstract class ApiControllerBase : AgileAreaController
    {
        protected ApiControllerBase()
        {
            // Subclasses keep Features unless they assign another board type; the value is passed
            // to the application context initializer on every action.
            BoardType = BoardType.Features;
        }

        protected BoardType BoardType { get; set; }

        protected override void OnActionExecuting(ActionExecutingContext ctx)
        {
            // Runs before the action, so the action only sees decoded strings.
            DecodeURIActionParams(ctx.ActionParameters);
            ClientContainer.Instance.Resolve<IContextInitializer>().WebContext = this.TfsWebContext;
            base.OnActionExecuting(ctx);
            var applicationContextInitializer = ClientContainer.Instance.Resolve<IApplicationContextInitializer>();
            applicationContextInitializer.Initialize(this, this.BoardType);
        }

        private void DecodeURIActionParams(IDictionary<string, object> actionParameters)
        {
            // ToList copies the matching entries first, because assigning into a dictionary while
            // enumerating it throws InvalidOperationException.
            foreach(var actionParameter in actionParameters.Where(actionParameter => actionParameter.Value is string).ToList())
            {
                actionParameters[actionParameter.Key] = WebUtility.UrlDecode(actionParameter.Value.ToString());
            }
        }

        protected override void OnException(ExceptionContext filterContext)
        {
            ReturnJsonError(filterContext);
        }

        private void ReturnJsonError(ExceptionContext filterContext)
        {
            // If another handler already dealt with the exception, its response is left as it is.
            if (filterContext.ExceptionHandled) return;

            var actionResponse = filterContext.HttpContext.Response;

            actionResponse.Clear();
            
            actionResponse.StatusCode = 500;

            actionResponse.StatusDescription = "Internal Server Error";

            // Stops IIS from replacing this body with its own error page.
            actionResponse.TrySkipIisCustomErrors = true;
            actionResponse.Write("An internal server error occurred.");

            filterContext.ExceptionHandled = true;
        }

        protected ActionResult Json(object data)
        {
            // AllowGet is needed because MVC otherwise refuses to send JSON to a GET request.
            return base.Json(data, JsonRequestBehavior.AllowGet);
        }

        protected ActionResult Json(int httpCode, object data)
        {
            this.Response.StatusCode = httpCode;
            return base.Json(data, JsonRequestBehavior.AllowGet);
        }

        protected ActionResult Json(HttpStatusCode httpCode, string errorMessage ,  object data)
        {
            this.Response.StatusCode = (int)httpCode;
            this.Response.StatusDescription = errorMessage;
            return base.Json(data, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Sends 400 with an empty body; the caller's message travels only in the status
        /// description.
        /// </summary>
        protected ActionResult ErrorResponse(string errorMessage)
        {
            this.Response.StatusCode = (int)HttpStatusCode.BadRequest;
            this.Response.StatusDescription = errorMessage;
            this.Response.TrySkipIisCustomErrors = true;
            return new EmptyResult();
        }

        protected Guid CurrentTeamId => this.Team.Id;
    }
}
