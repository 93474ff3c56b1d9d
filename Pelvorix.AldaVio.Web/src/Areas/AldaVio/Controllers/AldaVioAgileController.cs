/*
 * Base for the area's agile controllers. When the controller is initialized, it rewrites the
 * route's area to this area's name and records the current team's name in the route data tokens.
 * Before every action, after the base class's own handling, it hands itself and the subclass's
 * board type to the injected context initializer. Subclass actions then read the request's state
 * through ApplicationContext.
 */
using System;
using System.Web.Mvc;
using System.Web.Routing;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Agile;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers {
    public abstract class AldaVioAgileController : AgileAreaController, IAldaVioController {
        private readonly IApplicationContextInitializer applicationContextInitializer;

        public IApplicationContext ApplicationContext { get; set; }
        public override string AreaName => "AldaVio";
        protected abstract BoardType BoardType { get; }

        protected AldaVioAgileController(IApplicationContextInitializer applicationContextInitializer) {
            this.applicationContextInitializer = applicationContextInitializer;
        }

        protected override void OnActionExecuting(ActionExecutingContext ctx) {
            base.OnActionExecuting(ctx);

            applicationContextInitializer.Initialize(this, BoardType);
        }

        protected override void Initialize(RequestContext requestContext) {
            base.Initialize(requestContext);

            // An existing area route value is overwritten; without one, the area goes into
            // DataTokens instead.
            if (requestContext.RouteData.Values.ContainsKey("area")) {
                requestContext.RouteData.Values["area"] = AreaName;
            }
            else {
                requestContext.RouteData.DataTokens["area"] = AreaName;
            }
            if (requestContext.RouteData.DataTokens.ContainsKey("team")) {
                requestContext.RouteData.DataTokens["team"] = Team.Name;
            }
            else {
                // Any exception here, including one from reading Team.Name, is written to the
                // console and initialization continues without the team token.
                try {
                    requestContext.RouteData.DataTokens.Add("team", Team.Name);
                }
                catch (Exception e) {
                    Console.WriteLine(e);
                }
            }
        }
    }
}
