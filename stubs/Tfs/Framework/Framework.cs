// TFS stand-in: identities, the server request context and its services (registry, security,
// catalog, teams, location) over the in-memory collection.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Framework.Common;
using Microsoft.TeamFoundation.Server.Core;
using Microsoft.VisualStudio.Services.Location.Server;
using TfsStandIn;

namespace Microsoft.TeamFoundation.Framework.Client
{
    public class TeamFoundationIdentity
    {
        internal TeamFoundationIdentity(TfsIdentity data)
        {
            Data = data;
            Descriptor = new IdentityDescriptor(data.IsContainer ? "Microsoft.TeamFoundation.Identity" : "System.Security.Principal.WindowsIdentity", data.UniqueName);
        }

        internal TfsIdentity Data { get; }

        public IdentityDescriptor Descriptor { get; }

        public Guid TeamFoundationId => Data.Id;

        public string DisplayName => Data.DisplayName;

        public string UniqueName => Data.UniqueName;

        public bool IsContainer => Data.IsContainer;
    }

    public class IdentityDescriptor
    {
        public IdentityDescriptor(string identityType, string identifier)
        {
            IdentityType = identityType;
            Identifier = identifier;
        }

        public string IdentityType { get; }

        public string Identifier { get; }
    }

    public class AccessCheckException : Exception
    {
        public AccessCheckException(string message) : base(message)
        {
        }
    }
}

namespace Microsoft.TeamFoundation.Framework.Common
{
    public enum MembershipQuery
    {
        None,
        Direct,
        Expanded
    }

    public enum ReadIdentityOptions
    {
        None
    }

    public enum TeamFoundationHostType
    {
        Application = 2,
        ProjectCollection = 4
    }

    public static class FrameworkSecurity
    {
        public static readonly Guid FrameworkNamespaceId = new Guid("1f4179b3-6bac-4d01-b421-71ea09171400");

        public const string FrameworkNamespaceToken = "FrameworkGlobalSecurity";
    }

    public static class CatalogResourceTypes
    {
        public static readonly Guid ProjectCollection = new Guid("26338d9e-d437-44aa-91f2-55880a328b54");

        public static readonly Guid TeamProject = new Guid("48577a4a-801e-412c-b8ae-cf7ef3529616");
    }
}

namespace Microsoft.TeamFoundation.Framework.Server
{
    public interface IVssRequestContext
    {
        T GetService<T>();

        IVssRequestContext To(TeamFoundationHostType hostType);

        T CreateComponent<T>(string dataspaceCategory, DatabaseConnectionType connectionType, object parameter) where T : class, ISqlResourceComponent, new();

        Core.WebApi.WebApiTeam GetRequestTeamOrDefault();
    }

    /// <summary>
    /// The request context of the collection for one request: the signed-in user, the project and
    /// team of the request's route, and the collection's address.
    /// </summary>
    public class TeamFoundationRequestContext : IVssRequestContext
    {
        public TeamFoundationRequestContext(Uri collectionUrl, string userName, string projectName, string teamName)
        {
            Server = TfsServer.Instance;
            CollectionUrl = collectionUrl;
            User = Server.FindIdentity(userName) ?? throw new TeamFoundationServerUnauthorizedException("TF30063: The user " + userName + " is not known.");
            Project = projectName == null ? null : Server.FindProject(projectName);
            Team = Project == null ? null : Project.Teams.FirstOrDefault(t => string.Equals(t.Name, teamName, StringComparison.OrdinalIgnoreCase));
        }

        internal TfsServer Server { get; }

        internal Uri CollectionUrl { get; }

        internal TfsIdentity User { get; }

        internal ProjectData Project { get; }

        internal TeamData Team { get; }

        public T GetService<T>()
        {
            object service = null;
            if (typeof(T) == typeof(IVssRegistryService) || typeof(T) == typeof(TeamFoundationRegistryService)) service = new TeamFoundationRegistryService();
            else if (typeof(T) == typeof(TeamFoundationSecurityService)) service = new TeamFoundationSecurityService();
            else if (typeof(T) == typeof(TeamFoundationTeamService)) service = new TeamFoundationTeamService();
            else if (typeof(T) == typeof(TeamFoundationCatalogService)) service = new TeamFoundationCatalogService();
            else if (typeof(T) == typeof(ILocationService)) service = new LocationService();
            return (T)service;
        }

        /// <summary>
        /// Every host type gives back this same context; in TFS it moves the request to that host.
        /// </summary>
        public IVssRequestContext To(TeamFoundationHostType hostType) => this;

        public T CreateComponent<T>(string dataspaceCategory, DatabaseConnectionType connectionType, object parameter) where T : class, ISqlResourceComponent, new()
        {
            var component = new T();
            if (component is TeamFoundationSqlResourceComponent sqlComponent) sqlComponent.Initialize(this);
            return component;
        }

        /// <summary>The team of the request, or the project's default team.</summary>
        public Core.WebApi.WebApiTeam GetRequestTeamOrDefault()
        {
            TeamData team = Team ?? Project?.DefaultTeam;
            return team == null ? null : new Core.WebApi.WebApiTeam(team.Id, team.Name);
        }

        internal static TeamFoundationRequestContext Of(IVssRequestContext context) => (TeamFoundationRequestContext)context;
    }

    public interface IVssRegistryService
    {
        string GetValue(IVssRequestContext requestContext, Guid projectId, string path);

        T GetValue<T>(IVssRequestContext requestContext, Guid projectId, string path, T defaultValue);

        void SetValue<T>(IVssRequestContext requestContext, Guid projectId, string path, T value);

        IEnumerable<RegistryEntry> ReadEntries(IVssRequestContext requestContext, string pathPattern, bool includeFolders);

        void DeleteEntries(IVssRequestContext requestContext, params string[] paths);
    }

    /// <summary>The registry of the collection: values by path, for the collection, a project or an identity.</summary>
    public class TeamFoundationRegistryService : IVssRegistryService
    {
        private static TfsServer Server(IVssRequestContext context) => TeamFoundationRequestContext.Of(context).Server;

        public string GetValue(IVssRequestContext requestContext, string path) => Server(requestContext).ReadRegistry(string.Empty, path);

        public void SetValue(IVssRequestContext requestContext, string path, string value) => Server(requestContext).WriteRegistry(string.Empty, path, value);

        public string GetValue(IVssRequestContext requestContext, TeamFoundationIdentity identity, string path) => Server(requestContext).ReadRegistry(identity.TeamFoundationId.ToString(), path);

        public void SetValue(IVssRequestContext requestContext, TeamFoundationIdentity identity, string path, string value) => Server(requestContext).WriteRegistry(identity.TeamFoundationId.ToString(), path, value);

        public string GetValue(IVssRequestContext requestContext, Guid projectId, string path) => Server(requestContext).ReadRegistry(projectId.ToString(), path);

        public T GetValue<T>(IVssRequestContext requestContext, Guid projectId, string path, T defaultValue)
        {
            string value = GetValue(requestContext, projectId, path);
            return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public void SetValue<T>(IVssRequestContext requestContext, Guid projectId, string path, T value)
        {
            Server(requestContext).WriteRegistry(projectId.ToString(), path, value == null ? null : TfsServer.Format(value));
        }

        public IEnumerable<RegistryEntry> ReadEntries(IVssRequestContext requestContext, string pathPattern, bool includeFolders)
        {
            return Server(requestContext).ReadRegistryEntries(string.Empty, pathPattern).Select(e => new RegistryEntry(e.Key, e.Value)).ToList();
        }

        public void DeleteEntries(IVssRequestContext requestContext, params string[] paths)
        {
            TfsServer server = Server(requestContext);
            foreach (string path in paths)
            {
                foreach (KeyValuePair<string, string> entry in server.ReadRegistryEntries(string.Empty, path))
                    server.WriteRegistry(string.Empty, entry.Key, null);
            }
        }
    }

    public class RegistryEntry
    {
        internal RegistryEntry(string path, string value)
        {
            Path = path;
            Value = value;
        }

        public string Path { get; }

        public string Value { get; }
    }

    public class TeamFoundationSecurityService
    {
        public SecurityNamespace GetSecurityNamespace(IVssRequestContext requestContext, Guid namespaceId) => new SecurityNamespace();
    }

    /// <summary>Administrators hold every permission; other users hold none.</summary>
    public class SecurityNamespace
    {
        public void CheckPermission(IVssRequestContext requestContext, string token, int requestedPermissions, bool alwaysAllowAdministrators)
        {
            TfsIdentity user = TeamFoundationRequestContext.Of(requestContext).User;
            // The token and requested bits are not checked; TFS evaluates them against the
            // namespace's access lists.
            if (!user.IsAdministrator)
                throw new AccessCheckException("TF50309: " + user.DisplayName + " does not have the permissions " + requestedPermissions + " on " + token + ".");
        }
    }

    public enum CatalogQueryOptions
    {
        None
    }

    /// <summary>The catalog of the server: the collection and its team projects.</summary>
    public class TeamFoundationCatalogService
    {
        internal const string Root = "3eYRYkJOok6GHrKam0AcAA==";

        public List<CatalogNode> QueryNodes(IVssRequestContext requestContext, string[] pathSpecs, Guid[] resourceTypeFilters, CatalogQueryOptions options)
        {
            TfsServer server = TeamFoundationRequestContext.Of(requestContext).Server;
            string collectionPath = Root + Segment(server.CollectionId);
            var nodes = new List<CatalogNode>
            {
                new CatalogNode(collectionPath, Root, CatalogResourceTypes.ProjectCollection, server.CollectionName, new Dictionary<string, string>())
            };
            nodes.AddRange(server.Projects.Select(p => new CatalogNode(collectionPath + Segment(p.Guid), collectionPath, CatalogResourceTypes.TeamProject, p.Name,
                new Dictionary<string, string> { ["ProjectId"] = p.Guid.ToString(), ["ProjectName"] = p.Name, ["ProjectState"] = "WellFormed" })));
            // Only exact paths and a trailing "**" match, and options is ignored; the real catalog
            // also reads "*" as the direct children of a path.
            return nodes.Where(n => resourceTypeFilters.Contains(n.Resource.ResourceTypeIdentifier)
                && pathSpecs.Any(s => s.EndsWith("**") ? n.FullPath.StartsWith(s.Substring(0, s.Length - 2), StringComparison.Ordinal) : n.FullPath == s)).ToList();
        }

        private static string Segment(Guid id) => Convert.ToBase64String(id.ToByteArray());
    }

    public interface ISqlResourceComponent
    {
    }

    public enum DatabaseConnectionType
    {
        Default,
        Dbo
    }

    public static class ConvertUtility
    {
        public static bool TryParseEnum<T>(string value, out T result) where T : struct
        {
            return Enum.TryParse(value, true, out result);
        }
    }
}

namespace Microsoft.TeamFoundation.Server.Core
{
    using Microsoft.TeamFoundation.Framework.Server;

    public class CatalogNode
    {
        internal CatalogNode(string fullPath, string parentPath, Guid resourceType, string displayName, IDictionary<string, string> properties)
        {
            FullPath = fullPath;
            ParentPath = parentPath;
            Resource = new CatalogResource(resourceType, displayName, properties);
        }

        public string FullPath { get; }

        public string ParentPath { get; }

        public CatalogResource Resource { get; }
    }

    public class CatalogResource
    {
        internal CatalogResource(Guid resourceTypeIdentifier, string displayName, IDictionary<string, string> properties)
        {
            ResourceTypeIdentifier = resourceTypeIdentifier;
            DisplayName = displayName;
            Properties = properties;
        }

        public Guid ResourceTypeIdentifier { get; }

        public string DisplayName { get; }

        public IDictionary<string, string> Properties { get; }
    }

    /// <summary>A team of the request's project, as the server sees it.</summary>
    public class TeamFoundationTeam
    {
        internal TeamFoundationTeam(TeamData data)
        {
            Data = data;
            Identity = new TeamFoundationIdentity(data.Identity);
        }

        internal TeamData Data { get; }

        public Guid Id => Data.Id;

        public string Name => Data.Name;

        public TeamFoundationIdentity Identity { get; }
    }

    public class TeamFoundationTeamService
    {
        /// <summary>The team's members.</summary>
        public IEnumerable<TeamFoundationIdentity> ReadTeamMembers(IVssRequestContext requestContext, TeamFoundationTeam team, MembershipQuery queryMembership, ReadIdentityOptions readOptions)
        {
            // queryMembership is ignored, so groups are never expanded; TFS expands them when
            // asked for Expanded.
            return team.Data.Members.Select(m => new TeamFoundationIdentity(m)).ToList();
        }
    }
}

namespace Microsoft.TeamFoundation.Core.WebApi
{
    public class WebApiTeam
    {
        public WebApiTeam(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }

        public string Name { get; }
    }
}

namespace Microsoft.VisualStudio.Services.Location.Server
{
    public interface ILocationService
    {
        AccessMapping GetServerAccessMapping(Microsoft.TeamFoundation.Framework.Server.IVssRequestContext requestContext);

        string GetSelfReferenceUrl(Microsoft.TeamFoundation.Framework.Server.IVssRequestContext requestContext, AccessMapping accessMapping);
    }

    public class AccessMapping
    {
        public string AccessPoint { get; set; }
    }

    /// <summary>The server's own address is the address of the request's collection.</summary>
    public class LocationService : ILocationService
    {
        public AccessMapping GetServerAccessMapping(Microsoft.TeamFoundation.Framework.Server.IVssRequestContext requestContext)
        {
            return new AccessMapping { AccessPoint = Microsoft.TeamFoundation.Framework.Server.TeamFoundationRequestContext.Of(requestContext).CollectionUrl.AbsoluteUri };
        }

        public string GetSelfReferenceUrl(Microsoft.TeamFoundation.Framework.Server.IVssRequestContext requestContext, AccessMapping accessMapping) => accessMapping.AccessPoint;
    }
}

namespace Microsoft.Azure.Boards.CssNodes
{
    public enum CommonStructureProjectState
    {
        New,
        WellFormed,
        Deleting
    }
}
