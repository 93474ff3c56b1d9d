// TFS stand-in: the client connection to the in-memory team project collection, and the client-side
// team service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Framework.Common;
using Microsoft.TeamFoundation.ProcessConfiguration.Client;
using Microsoft.TeamFoundation.Server;
using TfsStandIn;

namespace Microsoft.TeamFoundation.Client
{
    public class TfsConnection
    {
        internal TfsConnection(Uri uri)
        {
            Uri = uri;
            Server = TfsServer.Instance;
            string collection = uri.Segments.Last().Trim('/');
            // The stub checks the collection name as soon as it is constructed; the real client
            // contacts the server only when first used.
            if (!string.Equals(collection, Server.CollectionName, StringComparison.OrdinalIgnoreCase))
                throw new TeamFoundationServiceUnavailableException("TF31002: Unable to connect to " + uri + ": there is no team project collection " + collection + ".");
        }

        internal TfsServer Server { get; }

        public Uri Uri { get; }

        /// <summary>The collection's address.</summary>
        public string Name => Uri.AbsoluteUri.TrimEnd('/');

        internal TfsIdentity AuthorizedTfsIdentity { get; set; }

        /// <summary>The identity that the connection acts as.</summary>
        public TeamFoundationIdentity AuthorizedIdentity => AuthorizedTfsIdentity == null ? null : new TeamFoundationIdentity(AuthorizedTfsIdentity);

        public void Authenticate()
        {
            if (AuthorizedTfsIdentity == null)
                throw new TeamFoundationServerUnauthorizedException("TF30063: You are not authorized to access " + Name + ".");
        }

        public T GetService<T>()
        {
            object service = null;
            if (typeof(T) == typeof(TfsTeamService)) service = new TfsTeamService(this);
            else if (typeof(T) == typeof(TeamSettingsConfigurationService)) service = new TeamSettingsConfigurationService(this);
            else if (typeof(T) == typeof(ICommonStructureService4)) service = new CommonStructureService(Server);
            else if (typeof(T) == typeof(WorkItemTracking.Client.WorkItemStore)) service = new WorkItemTracking.Client.WorkItemStore((TfsTeamProjectCollection)this);
            return (T)service;
        }
    }

    public class TfsTeamProjectCollection : TfsConnection
    {
        /// <summary>Connects as the identity given, as the web access does for the signed-in user.</summary>
        public TfsTeamProjectCollection(Uri uri, IdentityDescriptor identityToImpersonate) : base(uri)
        {
            // A null identity fails here; the real client then connects as the calling user.
            AuthorizedTfsIdentity = identityToImpersonate == null ? null : Server.FindIdentity(identityToImpersonate.Identifier);
            Authenticate();
        }

        internal TfsTeamProjectCollection(Uri uri, TfsIdentity identity) : base(uri)
        {
            AuthorizedTfsIdentity = identity;
        }
    }

    public static class TfsTeamProjectCollectionFactory
    {
        /// <summary>Connects with the user name that the credentials provider gives.</summary>
        public static TfsTeamProjectCollection GetTeamProjectCollection(Uri uri, ICredentialsProvider credentialsProvider)
        {
            var credentials = credentialsProvider.GetCredentials(uri, null) as NetworkCredential;
            // Each call builds a new connection; the real factory keeps one per address.
            return new TfsTeamProjectCollection(uri, credentials == null ? null : TfsServer.Instance.FindIdentity(credentials.UserName));
        }
    }

    public interface ICredentialsProvider
    {
        ICredentials GetCredentials(Uri uri, ICredentials failedCredentials);

        void NotifyCredentialsAuthenticated(Uri uri);
    }

    public interface ICancelableAsyncResult : IAsyncResult
    {
    }

    public class TfsTeamService
    {
        private readonly TfsConnection connection;

        internal TfsTeamService(TfsConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The teams of a project given by its URI or its GUID.</summary>
        public IEnumerable<TeamFoundationTeam> QueryTeams(string projectUri)
        {
            ProjectData project = connection.Server.FindProject(projectUri);
            return project == null ? Enumerable.Empty<TeamFoundationTeam>() : project.Teams.Select(t => new TeamFoundationTeam(t)).ToList();
        }

        public Guid GetDefaultTeamId(string projectUri)
        {
            ProjectData project = connection.Server.FindProject(projectUri);
            return project?.DefaultTeam?.Id ?? Guid.Empty;
        }

        /// <summary>The team with the id, or null when no project has it.</summary>
        public TeamFoundationTeam ReadTeam(Guid teamId, IEnumerable<string> propertyNames)
        {
            lock (connection.Server.Lock)
            {
                TeamData team = connection.Server.FindTeam(teamId);
                return team == null ? null : new TeamFoundationTeam(team);
            }
        }
    }

    public class TeamFoundationTeam
    {
        internal TeamFoundationTeam(TeamData data)
        {
            Data = data;
            Name = data.Name;
            Identity = new TeamFoundationIdentity(data.Identity);
        }

        internal TeamData Data { get; }

        public string Name { get; }

        public TeamFoundationIdentity Identity { get; }

        /// <summary>The team's members as the stand-in keeps them; groups among them are not expanded.</summary>
        public TeamFoundationIdentity[] GetMembers(TfsTeamProjectCollection collection, MembershipQuery queryMembership)
        {
            lock (collection.Server.Lock)
            {
                return Data.Members.Select(m => new TeamFoundationIdentity(m)).ToArray();
            }
        }
    }
}

namespace Microsoft.TeamFoundation
{
    public class TeamFoundationServerUnauthorizedException : Exception
    {
        public TeamFoundationServerUnauthorizedException(string message) : base(message)
        {
        }
    }

    public class TeamFoundationServiceUnavailableException : Exception
    {
        public TeamFoundationServiceUnavailableException(string message) : base(message)
        {
        }
    }

    public class InvalidArgumentValueException : Exception
    {
        public InvalidArgumentValueException(string message) : base(message)
        {
        }
    }
}
