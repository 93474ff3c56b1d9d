// TFS stand-in: the common structure service (areas and iterations with their dates), project
// properties and team settings of the in-memory collection.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using TfsStandIn;

namespace Microsoft.TeamFoundation.Server
{
    public interface ICommonStructureService4
    {
        NodeInfo GetNode(string nodeUri);

        void SetIterationDates(string nodeUri, DateTime? startDate, DateTime? finishDate);
    }

    internal class CommonStructureService : ICommonStructureService4
    {
        private readonly TfsServer server;

        public CommonStructureService(TfsServer server)
        {
            this.server = server;
        }

        private NodeData Find(string nodeUri)
        {
            NodeData node = server.Projects.SelectMany(p => new[] { p.AreaRoot, p.IterationRoot }.Concat(p.AreaRoot.Descendants()).Concat(p.IterationRoot.Descendants()))
                .FirstOrDefault(n => string.Equals(n.Uri, nodeUri, StringComparison.OrdinalIgnoreCase));
            if (node == null) throw new ArgumentException("TF200014: The node " + nodeUri + " does not exist.");
            return node;
        }

        public NodeInfo GetNode(string nodeUri)
        {
            lock (server.Lock)
            {
                return new NodeInfo(Find(nodeUri));
            }
        }

        /// <summary>Sets the dates of an iteration; both are given, or neither, and the end is not before the start.</summary>
        public void SetIterationDates(string nodeUri, DateTime? startDate, DateTime? finishDate)
        {
            if (startDate.HasValue != finishDate.HasValue)
                throw new ArgumentException("TF297002: Start and finish dates must both be set or both be empty.");
            if (startDate > finishDate)
                throw new ArgumentException("TF297003: The finish date cannot be earlier than the start date.");
            lock (server.Lock)
            {
                NodeData node = Find(nodeUri);
                node.StartDate = startDate;
                node.FinishDate = finishDate;
            }
        }
    }

    /// <summary>
    /// The real NodeInfo also carries members such as ParentUri and StructureType; only these five
    /// are copied here.
    /// </summary>
    public class NodeInfo
    {
        internal NodeInfo(NodeData node)
        {
            Uri = node.Uri;
            Name = node.Name;
            Path = node.Path;
            StartDate = node.StartDate;
            FinishDate = node.FinishDate;
        }

        public string Uri { get; }

        public string Name { get; }

        public string Path { get; }

        public DateTime? StartDate { get; }

        public DateTime? FinishDate { get; }
    }

    public class ProjectProperty
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}

namespace Microsoft.TeamFoundation.ProcessConfiguration.Client
{
    public class TeamSettingsConfigurationService
    {
        private readonly TfsConnection connection;

        internal TeamSettingsConfigurationService(TfsConnection connection)
        {
            this.connection = connection;
        }

        public IEnumerable<TeamConfiguration> GetTeamConfigurations(IEnumerable<Guid> teamIds)
        {
            lock (connection.Server.Lock)
            {
                return teamIds.Select(id => connection.Server.FindTeam(id)).Where(t => t != null).Select(t => new TeamConfiguration(t)).ToList();
            }
        }
    }

    public class TeamConfiguration
    {
        internal TeamConfiguration(TeamData team)
        {
            TeamId = team.Id;
            TeamName = team.Name;
            IsDefaultTeam = team.IsDefault;
            TeamSettings = new TeamSettings(team);
        }

        public Guid TeamId { get; }

        public string TeamName { get; }

        public bool IsDefaultTeam { get; }

        public TeamSettings TeamSettings { get; }
    }

    public class TeamSettings
    {
        internal TeamSettings(TeamData team)
        {
            BacklogIterationPath = team.BacklogIterationPath;
            IterationPaths = team.IterationPaths.ToArray();
            TeamField = team.TeamField;
            TeamFieldValues = team.TeamFieldValues.Select(v => new TeamFieldValue(v.Key, v.Value)).ToArray();
            WorkingDays = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().Where(d => !team.DaysOff.Contains(d)).ToArray();
        }

        public string BacklogIterationPath { get; }

        public string[] IterationPaths { get; }

        public string TeamField { get; }

        public TeamFieldValue[] TeamFieldValues { get; }

        /// <summary>The days of the week the team works: all but its weekend days.</summary>
        public DayOfWeek[] WorkingDays { get; }
    }

    public class TeamFieldValue
    {
        internal TeamFieldValue(string value, bool includeChildren)
        {
            Value = value;
            IncludeChildren = includeChildren;
        }

        public string Value { get; }

        public bool IncludeChildren { get; }
    }
}

namespace Microsoft.TeamFoundation.WorkItemTracking.Process.WebApi.Models
{
    public class ProcessInfo
    {
        public string Name { get; set; }
    }

    public class ProcessWorkItemType
    {
        public string Name { get; set; }
    }
}
