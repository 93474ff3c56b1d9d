/*
 * Base class for controllers in the AldaVio admin area. After base initialization it writes the
 * area name into the route values when an "area" key exists, and otherwise into the route data
 * tokens, so later area lookups see AldaVio.
 */
using System.Web.Routing;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Admin;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    public abstract class AldaVioAdminController : AdminAreaController
    {
        public override string AreaName
        {
            get { return "AldaVio"; }
        }

        protected override void Initialize(RequestContext requestContext)
        {
            base.Initialize(requestContext);

            if (requestContext.RouteData.Values.ContainsKey("area"))
            {
                requestContext.RouteData.Values["area"] = AreaName;
            }
            else
            {
                requestContext.RouteData.DataTokens["area"] = AreaName;
            }
        }
    }
}
