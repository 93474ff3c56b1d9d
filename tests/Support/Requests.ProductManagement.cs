using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Installers;
using TfsStandIn;

namespace Pelvorix.AldaVio.Tests.Support
{
    public static partial class Requests
    {
        /// <summary>
        /// Sends a request as Request does and hands back the status code that the action set on the
        /// response too. With behindTheGate, a gated action runs without its licence filter: what it
        /// does once a licence lets the request through (no licence is written).
        /// </summary>
        public static ActionResult Request(this DomainContainer program, string controller, string action, object values,
            out int statusCode, bool behindTheGate = false, string method = "GET", string team = "Phoenix Team")
        {
            var route = new RouteData();
            route.Values["collection"] = TfsServer.Instance.CollectionName;
            route.Values["project"] = "Phoenix";
            route.Values["team"] = team;
            route.Values["controller"] = controller;
            route.Values["action"] = action;
            foreach (var value in new RouteValueDictionary(values)) route.Values[value.Key] = value.Value;
            route.DataTokens["area"] = "AldaVio";

            var response = new HttpResponse(new StringWriter());
            var httpContext = new Context(new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), response), method);
            var type = typeof(Bootstrapper).Assembly.GetTypes().Single(t => t.Name == controller + "Controller");
            var instance = (Controller)program.Container.Resolve(type);
            var invoker = new GateInvoker(behindTheGate);
            instance.ActionInvoker = invoker;
            instance.TempDataProvider = new TempData();
            ((IController)instance).Execute(new RequestContext(httpContext, route));
            statusCode = response.StatusCode;
            return invoker.Result;
        }

        private sealed class GateInvoker : ControllerActionInvoker
        {
            private readonly bool behindTheGate;

            public GateInvoker(bool behindTheGate)
            {
                this.behindTheGate = behindTheGate;
            }

            public ActionResult Result { get; private set; }

            protected override FilterInfo GetFilters(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
            {
                var filters = base.GetFilters(controllerContext, actionDescriptor);
                if (behindTheGate)
                    foreach (var gate in filters.ActionFilters.OfType<ValidateLicenseAttribute>().ToList()) filters.ActionFilters.Remove(gate);
                return filters;
            }

            protected override ResultExecutedContext InvokeActionResultWithFilters(ControllerContext controllerContext, System.Collections.Generic.IList<IResultFilter> filters, ActionResult actionResult)
            {
                Result = actionResult;
                return new ResultExecutedContext(controllerContext, actionResult, false, null);
            }
        }
    }
}
