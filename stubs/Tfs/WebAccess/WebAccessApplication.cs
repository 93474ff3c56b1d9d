// TFS stand-in: the web access application that hosts the plug-in. At start it runs the plug-in's
// area registration and routes the web access's URLs
// (/{collection}[/{project}[/{team}]][/_admin]/_aldavio/{controller}/{action}) into the area; each
// request's context then comes from the route (TfsController). HubBar lists the tabs that the
// plug-in's navigation hubs make, as plain links.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;

namespace Microsoft.TeamFoundation.Server.WebAccess
{
    public class WebAccessApplication : HttpApplication
    {
        public const string AreaName = "AldaVio";

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            MapRoutes(RouteTable.Routes);
        }

        public static void MapRoutes(RouteCollection routes)
        {
            string[] namespaces = AreaNamespaces();
            // "_admin" is never taken for a project or team name.
            var notAdmin = new RouteValueDictionary { { "project", "(?!_admin$).*" }, { "team", "(?!_admin$).*" } };
            foreach (string level in new[] { "{collection}/{project}/{team}/", "{collection}/{project}/", "{collection}/" })
            {
                foreach (string admin in new[] { string.Empty, "_admin/" })
                {
                    Route route = routes.MapRoute(level + admin + "AldaVio", level + admin + "_aldavio/{controller}/{action}/{id}",
                        new { action = "Index", id = UrlParameter.Optional }, namespaces);
                    foreach (var constraint in notAdmin.Where(c => route.Url.Contains("{" + c.Key + "}")))
                        route.Constraints.Add(constraint.Key, constraint.Value);
                    route.DataTokens["area"] = AreaName;
                    route.DataTokens["UseNamespaceFallback"] = false;
                }
            }
        }

        /// <summary>The namespaces of the plug-in's controllers of the area.</summary>
        private static string[] AreaNamespaces()
        {
            return PlugInTypes().Where(t => typeof(TfsController).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.Contains(".Areas." + AreaName + "."))
                .Select(t => t.Namespace).Distinct().ToArray();
        }

        internal static IEnumerable<Type> PlugInTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a != typeof(WebAccessApplication).Assembly))
            {
                Type[] types;
                try
                {
                    types = assembly.GetExportedTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in types) yield return type;
            }
        }
    }

    /// <summary>The web access's hub bar: the tabs of the plug-in's navigation hubs for this page.</summary>
    public static class HubBar
    {
        /// <summary>The plug-ins' hub factories, found once, as the web access loads its plug-ins once.</summary>
        private static readonly Lazy<List<MethodInfo>> HubFactories = new Lazy<List<MethodInfo>>(() => WebAccessApplication.PlugInTypes()
            .Select(t => t.GetMethod("Create", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null))
            .Where(m => m != null && m.ReturnType == typeof(NavigationHub)).ToList());

        public static List<NavigationHubStatus> Tabs(TfsWebContext webContext, ControllerBase controller)
        {
            RouteValueDictionary values = webContext.RequestContext.RouteData.Values;
            bool admin = webContext.RequestContext.HttpContext.Request.Path.Contains("/_admin/");
            NavigationContextLevels level = values.ContainsKey("team") ? NavigationContextLevels.Team | NavigationContextLevels.Project
                : values.ContainsKey("project") ? NavigationContextLevels.Project
                : admin ? NavigationContextLevels.Application : NavigationContextLevels.Collection;

            var tabs = new List<NavigationHubStatus>();
            foreach (MethodInfo create in HubFactories.Value)
            {
                var hub = (NavigationHub)create.Invoke(null, null);
                if ((hub.NavigationLevels & level) == 0 || (hub.RouteArea == "Admin") != admin || hub.QueryStatusCallback == null) continue;
                NavigationHubStatus status = hub.QueryStatusCallback(hub, webContext, controller);
                if (status != null && !status.Hidden) tabs.Add(status);
            }
            return tabs.OrderBy(t => t.Order).ToList();
        }

        public static IHtmlString Render(TfsWebContext webContext, ControllerBase controller)
        {
            var html = new StringBuilder("<ul class=\"hub-bar\">");
            foreach (NavigationHubStatus tab in Tabs(webContext, controller))
            {
                string text = HttpUtility.HtmlEncode(tab.DisplayText);
                html.Append(tab.Selected ? "<li class=\"selected\">" : "<li>");
                html.Append(tab.Disabled || string.IsNullOrEmpty(tab.ActionLink) ? text : "<a href=\"" + HttpUtility.HtmlAttributeEncode(tab.ActionLink) + "\">" + text + "</a>");
                html.Append("</li>");
            }
            return new HtmlString(html.Append("</ul>").ToString());
        }
    }
}
