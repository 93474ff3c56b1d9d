using System.Web.Mvc;
using System.Web.Routing;
using Microsoft.TeamFoundation.Server.WebAccess.Admin;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    /// <summary>
    /// Base class for project-admin pages. It forces the AldaVio area and sets up the
    /// application context as a Settings board before each action runs.
    /// </summary>
    public abstract class AldaVioProjectAdminController : AdminAreaController
    {
        private readonly IApplicationContextInitializer applicationContextInitializer;

        public override string AreaName => "AldaVio";

        protected AldaVioProjectAdminController(IApplicationContextInitializer applicationContextInitializer)
        {
            this.applicationContextInitializer = applicationContextInitializer;
        }

        protected override void OnActionExecuting(ActionExecutingContext ctx)
        {
            // The base handler runs first; the application context is initialized afterwards for
            // every action.
            base.OnActionExecuting(ctx);
            this.applicationContextInitializer.Initialize(this, BoardType.Settings);
        }

        protected override void Initialize(RequestContext requestContext)
        {
            base.Initialize(requestContext);

            // The area name is written to the route values when they already hold one, otherwise
            // to the data tokens, so view lookup resolves inside the AldaVio area.
            if (requestContext.RouteData.Values.ContainsKey("area"))
                requestContext.RouteData.Values["area"] = AreaName;
            else
                requestContext.RouteData.DataTokens["area"] = AreaName;
        }
    }
}
