using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Routing;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Actions;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.Mapping;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Domain.Services.Statistics;
using Pelvorix.AldaVio.Domain.Services.Team;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Installers;
using TfsStandIn;

namespace Pelvorix.AldaVio.Tests.Support
{
    using Core = Pelvorix.AldaVio.Core;

    /// <summary>
    /// The program's container as the area's own Bootstrapper builds it, over a fresh stand-in.
    /// Only what lives in the web access's request, session and cache is replaced: plain
    /// dictionaries here.
    /// </summary>
    public sealed class DomainContainer : IDisposable
    {
        public IWindsorContainer Container { get; }

        private readonly ContextProvider contextProvider = new ContextProvider();

        public DomainContainer(string project = "Phoenix", string team = "Phoenix Team")
        {
            // Resets the server to its seed so no test sees another's data.
            TfsServer.Reset();
            // Bootstrapper registers into ClientContainer.Instance. Its Windsor container is read
            // from the private field windsorContainer, so renaming that field breaks every test.
            new Bootstrapper().Register();
            Container = (IWindsorContainer)typeof(ClientContainer).GetField("windsorContainer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(ClientContainer.Instance);
            // IsDefault makes these instances win over the Bootstrapper's registrations for the
            // same services.
            Container.Register(
                Component.For<IContextStore>().Instance(new DictionaryStore()).IsDefault(),
                Component.For<IValueCache>().Instance(new DictionaryCache()).IsDefault(),
                Component.For<IContextProvider, IContextInitializer>().Instance(contextProvider).IsDefault(),
                Component.For<Core.ProductManagement.Statistics.IFeatureStatisticsCache>().Instance(new StatisticsCache()).IsDefault());
            Open(project, team);
        }

        public IApplicationContext Context => Container.Resolve<IApplicationContext>();

        public T Resolve<T>() => Container.Resolve<T>();

        /// <summary>
        /// What the web access does for a request to a team's page: the web context, the
        /// connection as the signed-in user, and the project, iteration and area of the context.
        /// </summary>
        public void Open(string project, string team, BoardType boardType = BoardType.PlanningBoard)
        {
            // An empty file path and query, since only the route values below are read.
            var httpContext = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            var route = new RouteData();
            // TfsWebContext finds collection, project and team from these route values.
            route.Values["collection"] = TfsServer.Instance.CollectionName;
            route.Values["project"] = project;
            route.Values["team"] = team;
            var webContext = new TfsWebContext(new RequestContext(new HttpContextWrapper(httpContext), route));
            // Must be set before Context is used. ContextProvider.RequestContext dereferences
            // WebContext and throws while it is null.
            Container.Resolve<IContextInitializer>().WebContext = webContext;

            var context = Context;
            var identity = webContext.CurrentUserIdentity;
            // The connection is opened as the web context's current user.
            context.TfsTeamProjectCollection = new TfsTeamProjectCollection(new Uri("http://127.0.0.1/" + TfsServer.Instance.CollectionName),
                new IdentityDescriptor(identity.Descriptor.IdentityType, identity.Descriptor.Identifier));
            context.WorkItemStore = new WorkItemStore(context.TfsTeamProjectCollection);
            context.TfsWebContext = webContext;
            context.TfsRequestContext = webContext.TfsRequestContext;
            context.View.BoardType = boardType;

            var projectContext = context.Project;
            // The requested team or the project's default, stored as its id string.
            projectContext.ActiveTeam = webContext.TfsRequestContext.GetRequestTeamOrDefault().Id.ToString();
            var domainProject = Resolve<IProjectRepository>().GetProject(project);
            projectContext.CurrentProject = domainProject;
            var backlogs = Resolve<IBacklogRepository>();
            projectContext.RootBacklog = backlogs.GetRootBacklog(domainProject);
            // The backlog is chosen from the IterationId already in the context. IterationId is
            // then set to the chosen backlog so the two agree; the area steps below do the same.
            projectContext.CurrentBacklog = backlogs.GetValidBacklog(domainProject, projectContext.IterationId);
            projectContext.IterationId = projectContext.CurrentBacklog.Id;
            var areas = Resolve<IAreaRepository>();
            projectContext.RootArea = areas.FindRootArea(domainProject.Id);
            projectContext.CurrentArea = areas.GetValidArea(domainProject.Id, projectContext.AreaId);
            projectContext.AreaId = projectContext.CurrentArea.Id;
        }

        public void Dispose()
        {
            Container.Dispose();
        }

        /// <summary>
        /// Holds the request's web context, as the web access's request items do.
        /// </summary>
        private sealed class ContextProvider : IContextProvider, IContextInitializer
        {
            public TfsWebContext WebContext { get; set; }

            /// <summary>
            /// Throws NullReferenceException if read before Open has set WebContext.
            /// </summary>
            public Microsoft.TeamFoundation.Framework.Server.IVssRequestContext RequestContext => WebContext.TfsRequestContext;
        }

        private sealed class StatisticsCache : Core.ProductManagement.Statistics.IFeatureStatisticsCache
        {
            private readonly Dictionary<int, Core.ProductManagement.Statistics.ChildrenStatistics> values = new Dictionary<int, Core.ProductManagement.Statistics.ChildrenStatistics>();

            public void Set(int id, Core.ProductManagement.Statistics.ChildrenStatistics statistics) => values[id] = statistics;

            /// <summary>
            /// A missing id gives null, as an empty cache would.
            /// </summary>
            public Core.ProductManagement.Statistics.ChildrenStatistics Get(int id) => values.TryGetValue(id, out var statistics) ? statistics : null;

            public void Invalidate(int id) => values.Remove(id);
        }

        private sealed class DictionaryStore : IContextStore
        {
            private readonly Dictionary<string, object> values = new Dictionary<string, object>();

            /// <summary>
            /// The session never expires here.
            /// </summary>
            public bool IsExpired => false;

            /// <summary>
            /// Returns the default value when the key is missing or holds another type.
            /// </summary>
            public T GetProperty<T>(string key) => values.TryGetValue(key, out object value) && value is T typed ? typed : default(T);

            public T GetObjectProperty<T>(string key) where T : class => values.TryGetValue(key, out object value) ? value as T : null;

            public void SetProperty(string key, object value) => values[key] = value;
        }

        private sealed class DictionaryCache : IValueCache
        {
            private readonly Dictionary<string, object> values = new Dictionary<string, object>();

            /// <summary>
            /// The duration is ignored, so stored values never expire.
            /// </summary>
            public void Store(string key, object value, TimeSpan duration) => values[key] = value;

            public T Get<T>(string key) where T : class => values.TryGetValue(key, out object value) ? value as T : null;
        }
    }
}
