// TFS stand-in: the web access's controller base classes, its per-request context (collection,
// project, team and signed-in user from the route) and its navigation hub contributions.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.Server.Core;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using TfsStandIn;

namespace Microsoft.TeamFoundation.Server.WebAccess
{
    public class WebContext
    {
        public WebContext(RequestContext requestContext)
        {
            RequestContext = requestContext;
            Url = new UrlHelper(requestContext);
        }

        public RequestContext RequestContext { get; }

        public UrlHelper Url { get; }

        public IVssRequestContext TfsRequestContext { get; protected set; }
    }

    /// <summary>
    /// The context of one request: the collection, project and team that the route names, and the
    /// signed-in user of the stand-in.
    /// </summary>
    public class TfsWebContext : WebContext
    {
        public TfsWebContext(RequestContext requestContext) : base(requestContext)
        {
            RouteData route = requestContext.RouteData;
            TfsServer server = TfsServer.Instance;
            string collection = route.GetRouteValue("collection", server.CollectionName);
            string project = route.GetRouteValue<string>("project", null);
            string team = route.GetRouteValue<string>("team", null);
            var request = requestContext.HttpContext.Request;
            string root = request.Url.GetLeftPart(UriPartial.Authority) + (request.ApplicationPath ?? "/").TrimEnd('/');
            var tfsRequestContext = new TeamFoundationRequestContext(new Uri(root + "/" + collection), server.SignedInUser.AccountName, project, team);
            TfsRequestContext = tfsRequestContext;
            CurrentUserIdentity = new TeamFoundationIdentity(tfsRequestContext.User);
            if (tfsRequestContext.Project != null)
            {
                Project = new ProjectContext(tfsRequestContext.Project);
                Team = new TeamFoundationTeam(tfsRequestContext.Team ?? tfsRequestContext.Project.DefaultTeam);
            }
            NavigationContext = new NavigationContext { CurrentController = route.GetRouteValue("controller", string.Empty) };
        }

        public ProjectContext Project { get; }

        public TeamFoundationTeam Team { get; }

        public TeamFoundationIdentity CurrentUserIdentity { get; }

        public Guid CurrentProjectGuid => Project?.Id ?? Guid.Empty;

        public NavigationContext NavigationContext { get; }

        /// <summary>The projects of the collection, by project and the teams that the user is a member of.</summary>
        public IEnumerable<KeyValuePair<ProjectContext, IEnumerable<string>>> GetMyProjects()
        {
            TfsServer server = TfsServer.Instance;
            lock (server.Lock)
            {
                return server.Projects.Select(p => new KeyValuePair<ProjectContext, IEnumerable<string>>(new ProjectContext(p),
                    p.Teams.Where(t => t.Members.Any(m => m.Id == CurrentUserIdentity.TeamFoundationId)).Select(t => t.Name).ToList())).ToList();
            }
        }
    }

    public class ProjectContext
    {
        internal ProjectContext(ProjectData project)
        {
            Id = project.Guid;
            Name = project.Name;
            Uri = project.Uri;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string Uri { get; }
    }

    public class NavigationContext
    {
        public string CurrentController { get; set; }
    }

    public class TfsController : Controller
    {
        public TfsWebContext TfsWebContext { get; private set; }

        public IVssRequestContext TfsRequestContext => TfsWebContext?.TfsRequestContext;

        public TeamFoundationTeam Team => TfsWebContext?.Team;

        public virtual string AreaName => null;

        protected override void Initialize(RequestContext requestContext)
        {
            base.Initialize(requestContext);
            TfsWebContext = new TfsWebContext(requestContext);
        }

        public void LogException(Exception exception)
        {
            Trace.TraceError("{0}: {1}", GetType().FullName, exception);
        }

        /// <summary>Renders a view whose content is script.</summary>
        protected ActionResult JavaScriptFromView(string viewName)
        {
            return new JavaScriptViewResult { ViewName = viewName, ViewData = ViewData, TempData = TempData, ViewEngineCollection = ViewEngineCollection };
        }

        private sealed class JavaScriptViewResult : ViewResult
        {
            public override void ExecuteResult(ControllerContext context)
            {
                context.HttpContext.Response.ContentType = "application/javascript";
                base.ExecuteResult(context);
            }
        }
    }

    [Flags]
    public enum NavigationContextLevels
    {
        None = 0,
        Application = 1,
        Collection = 2,
        Project = 4,
        Team = 8,
        TeamContext = Project | Team
    }

    public enum WellKnownHubGroup
    {
        Default,
        Leftmost,
        ProjectSettings
    }

    public delegate NavigationHubStatus NavigationHubQueryStatusCallback(NavigationHub hub, TfsWebContext tfsWebContext, ControllerBase controller);

    /// <summary>A tab that a plug-in adds to the web access's hub bar.</summary>
    public class NavigationHub
    {
        public NavigationContextLevels NavigationLevels { get; set; }

        public NavigationHubQueryStatusCallback QueryStatusCallback { get; set; }

        public string RouteArea { get; set; }
    }

    public class NavigationHubStatus
    {
        public NavigationHubStatus(NavigationHub hub)
        {
            Hub = hub;
        }

        public NavigationHub Hub { get; }

        public string HubGroupDisplayText { get; set; }

        public WellKnownHubGroup HubGroup { get; set; }

        public string DisplayText { get; set; }

        public int Order { get; set; }

        public string CommandId { get; set; }

        public bool Selected { get; set; }

        public string ActionLink { get; set; }

        public bool Hidden { get; set; }

        public bool Disabled { get; set; }
    }
}

namespace Microsoft.TeamFoundation.Server.WebAccess.Routing
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SupportedRouteAreaAttribute : Attribute
    {
        public SupportedRouteAreaAttribute(NavigationContextLevels levels) : this(null, levels)
        {
        }

        public SupportedRouteAreaAttribute(string area, NavigationContextLevels levels)
        {
            Area = area;
            Levels = levels;
        }

        public string Area { get; }

        public NavigationContextLevels Levels { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireTeamAttribute : Attribute
    {
    }

    public static class RouteDataExtensions
    {
        public static T GetRouteValue<T>(this RouteData routeData, string key, T defaultValue)
        {
            return routeData.Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }
    }
}

namespace Microsoft.TeamFoundation.Server.WebAccess.Agile
{
    public class AgileAreaController : TfsController
    {
    }
}

namespace Microsoft.TeamFoundation.Server.WebAccess.Admin
{
    public class AdminAreaController : TfsController
    {
    }
}

namespace Microsoft.TeamFoundation.Server.WebAccess.Platform
{
    /// <summary>Holds the namespace that a web access file imports.</summary>
    internal static class PlatformNamespace
    {
    }
}

namespace Microsoft.TeamFoundation.Common
{
    /// <summary>Holds the namespace that the plug-in's files import.</summary>
    internal static class CommonNamespace
    {
    }
}
