using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Filters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Installers;
using TfsStandIn;

namespace Pelvorix.AldaVio.Tests.Support
{
    /// <summary>
    /// Sends a request through MVC as the web access routes it: the controller comes from the
    /// program's container, as its controller factory resolves it, its filters and action run, and
    /// the action's result is handed back instead of being written out.
    /// </summary>
    public static partial class Requests
    {
        static Requests()
        {
            WebAccessApplication.MapRoutes(RouteTable.Routes);
            // MVC's metadata cache reads the configuration when it is first made; with a test's
            // HttpContext.Current set that is the web configuration, which Mono has none of here.
            System.Runtime.Caching.MemoryCache.Default.GetCount();
        }

        public static ActionResult Request(this DomainContainer program, string controller, string action,
            object values = null, string method = "GET", string project = "Phoenix", string team = "Phoenix Team")
        {
            return program.Request(controller, action, values, out _, method: method, project: project, team: team);
        }

        /// <summary>
        /// Hands back the status code that the action set on the response too. With behindTheGate, a
        /// gated action runs as it does once a licence lets the request through (no licence is
        /// written).
        /// </summary>
        public static ActionResult Request(this DomainContainer program, string controller, string action, object values,
            out int statusCode, bool behindTheGate = false, string method = "GET", string project = "Phoenix", string team = "Phoenix Team")
        {
            var response = new HttpResponse(new StringWriter());
            var httpContext = new Context(new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), response), method, null);
            var result = program.Send(controller, action, values, project, team, httpContext, filter => behindTheGate && filter is ValidateLicenseAttribute, out _);
            statusCode = response.StatusCode;
            return result;
        }

        /// <summary>
        /// Runs the controller with its filters, less those that leaveOut names, and gives the
        /// action's result and the data kept for the next request.
        /// </summary>
        private static ActionResult Send(this DomainContainer program, string controller, string action, object values, string project, string team,
            HttpContextBase httpContext, Func<object, bool> leaveOut, out TempDataDictionary tempData)
        {
            var route = new RouteData();
            route.Values["collection"] = TfsServer.Instance.CollectionName;
            if (project != null) route.Values["project"] = project;
            if (team != null) route.Values["team"] = team;
            route.Values["controller"] = controller;
            route.Values["action"] = action;
            foreach (var value in new RouteValueDictionary(values)) route.Values[value.Key] = value.Value;
            route.DataTokens["area"] = "AldaVio";

            var type = typeof(Bootstrapper).Assembly.GetTypes().Single(t => t.Name == controller + "Controller");
            var instance = (Controller)program.Container.Resolve(type);
            var invoker = new Invoker(leaveOut);
            instance.ActionInvoker = invoker;
            instance.TempDataProvider = new TempData();
            ((IController)instance).Execute(new RequestContext(httpContext, route));
            tempData = instance.TempData;
            return invoker.Result;
        }

        private sealed class Invoker : ControllerActionInvoker
        {
            private readonly Func<object, bool> leaveOut;

            public Invoker(Func<object, bool> leaveOut)
            {
                this.leaveOut = leaveOut;
            }

            public ActionResult Result { get; private set; }

            protected override FilterInfo GetFilters(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
            {
                var filters = base.GetFilters(controllerContext, actionDescriptor);
                foreach (var filter in filters.ActionFilters.Where(f => leaveOut(f)).ToList()) filters.ActionFilters.Remove(filter);
                foreach (var filter in filters.AuthorizationFilters.Where(f => leaveOut(f)).ToList()) filters.AuthorizationFilters.Remove(filter);
                return filters;
            }

            protected override ResultExecutedContext InvokeActionResultWithFilters(ControllerContext controllerContext, IList<IResultFilter> filters, ActionResult actionResult)
            {
                Result = actionResult;
                return new ResultExecutedContext(controllerContext, actionResult, false, null);
            }
        }

        private sealed class TempData : ITempDataProvider
        {
            private IDictionary<string, object> values = new Dictionary<string, object>();

            public IDictionary<string, object> LoadTempData(ControllerContext controllerContext) => values;

            public void SaveTempData(ControllerContext controllerContext, IDictionary<string, object> values) => this.values = values;
        }

        private sealed class Context : HttpContextWrapper
        {
            private readonly HttpRequestBase request;

            public Context(HttpContext context, string method, HttpFileCollectionBase files) : base(context)
            {
                request = new MethodRequest(context.Request, method, files);
            }

            public override HttpRequestBase Request => request;
        }

        private sealed class MethodRequest : HttpRequestWrapper
        {
            private readonly string method;
            private readonly HttpFileCollectionBase files;

            public MethodRequest(HttpRequest request, string method, HttpFileCollectionBase files) : base(request)
            {
                this.method = method;
                this.files = files;
            }

            public override string HttpMethod => method;

            public override HttpFileCollectionBase Files => files ?? base.Files;
        }
    }
}
