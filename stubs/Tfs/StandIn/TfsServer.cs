// TFS stand-in: the in-memory team project collection that plays the host. It holds the projects,
// area and iteration trees, teams, identities, work item types, work items with their revisions and
// links, and the registry, seeded from seed.xml. It is not the host's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TfsStandIn
{
    public sealed class TfsServer
    {
        private static TfsServer instance;
        private static readonly object SyncRoot = new object();

        public static TfsServer Instance
        {
            get
            {
                lock (SyncRoot)
                {
                    return instance ?? (instance = LoadSeed());
                }
            }
        }

        /// <summary>Drops every change and starts again from the seed.</summary>
        public static void Reset()
        {
            lock (SyncRoot)
            {
                instance = LoadSeed();
            }
        }

        private static TfsServer LoadSeed()
        {
            using (Stream stream = typeof(TfsServer).Assembly.GetManifestResourceStream("TfsStandIn.seed.xml"))
            {
                // The seed's days count from the Monday of the current week, so that each falls on the same
                // weekday whatever the day of the run, and the sprint that starts on that day holds today.
                DateTime today = DateTime.Today;
                return SeedReader.Read(XDocument.Load(stream), today.AddDays(-(((int)today.DayOfWeek + 6) % 7)));
            }
        }

        internal readonly object Lock = new object();
        private int nextWorkItemId = 1;
        private int nextNodeId = 1;
        private DateTime lastChange = DateTime.MinValue;

        public string CollectionName { get; set; }
        public Guid CollectionId { get; set; } = Guid.NewGuid();
        public List<TfsIdentity> Identities { get; } = new List<TfsIdentity>();
        public TfsIdentity SignedInUser { get; set; }
        public List<ProjectData> Projects { get; } = new List<ProjectData>();
        public List<LinkTypeData> LinkTypes { get; } = new List<LinkTypeData>();
        public Dictionary<int, WorkItemData> WorkItems { get; } = new Dictionary<int, WorkItemData>();
        public List<LinkData> Links { get; } = new List<LinkData>();

        /// <summary>Registry values by scope ("" for the collection, a project or identity id) and path.</summary>
        public Dictionary<string, string> Registry { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ProjectData FindProject(string nameOrUriOrGuid)
        {
            return Projects.FirstOrDefault(p => string.Equals(p.Name, nameOrUriOrGuid, StringComparison.OrdinalIgnoreCase)
                || string.Equals(p.Uri, nameOrUriOrGuid, StringComparison.OrdinalIgnoreCase)
                || string.Equals(p.Guid.ToString(), nameOrUriOrGuid, StringComparison.OrdinalIgnoreCase));
        }

        public ProjectData FindProject(int id) => Projects.FirstOrDefault(p => p.Id == id);

        public TeamData FindTeam(Guid id) => Projects.SelectMany(p => p.Teams).FirstOrDefault(t => t.Id == id);

        public TfsIdentity FindIdentity(string name)
        {
            return Identities.FirstOrDefault(i => string.Equals(i.UniqueName, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(i.DisplayName, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(i.AccountName, name, StringComparison.OrdinalIgnoreCase));
        }

        public TfsIdentity FindIdentity(Guid id) => Identities.FirstOrDefault(i => i.Id == id)
            ?? Projects.SelectMany(p => p.Teams).Select(t => t.Identity).FirstOrDefault(i => i.Id == id);

        public LinkTypeData FindLinkType(string referenceOrEndName)
        {
            return LinkTypes.FirstOrDefault(l => string.Equals(l.ReferenceName, referenceOrEndName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(l.ForwardName, referenceOrEndName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(l.ReverseName, referenceOrEndName, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerable<LinkData> ActiveLinks => Links.Where(l => l.Removed == null);

        internal int NewWorkItemId() => nextWorkItemId++;

        internal int NewNodeId() => nextNodeId++;

        internal void SeenWorkItemId(int id) => nextWorkItemId = Math.Max(nextWorkItemId, id + 1);

        internal void SeenNodeId(int id) => nextNodeId = Math.Max(nextNodeId, id + 1);

        /// <summary>The time stamp of a new revision: now, and always after the previous one.</summary>
        internal DateTime NextChangeTime()
        {
            DateTime now = DateTime.Now;
            if (now <= lastChange) now = lastChange.AddMilliseconds(10);
            lastChange = now;
            return now;
        }

        internal void SeenChangeTime(DateTime time)
        {
            if (time > lastChange) lastChange = time;
        }

        public string ReadRegistry(string scope, string path)
        {
            lock (Lock)
            {
                return Registry.TryGetValue(RegistryKey(scope, path), out string value) ? value : null;
            }
        }

        public void WriteRegistry(string scope, string path, string value)
        {
            lock (Lock)
            {
                if (value == null) Registry.Remove(RegistryKey(scope, path));
                else Registry[RegistryKey(scope, path)] = value;
            }
        }

        /// <summary>The entries of one scope whose path matches the pattern ("/a/*" one level, "/a/**" all below).</summary>
        public List<KeyValuePair<string, string>> ReadRegistryEntries(string scope, string pattern)
        {
            lock (Lock)
            {
                string prefix = (scope ?? string.Empty) + "|";
                return Registry.Where(e => e.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    .Select(e => new KeyValuePair<string, string>(e.Key.Substring(prefix.Length), e.Value))
                    .Where(e => PathMatches(e.Key, pattern))
                    .OrderBy(e => e.Key, StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
        }

        public static string NormalizePath(string path)
        {
            path = (path ?? string.Empty).Replace('\\', '/');
            if (!path.StartsWith("/")) path = "/" + path;
            return path.Length > 1 ? path.TrimEnd('/') : path;
        }

        public static bool PathMatches(string path, string pattern)
        {
            path = NormalizePath(path);
            pattern = NormalizePath(pattern);
            if (pattern.EndsWith("/**"))
            {
                string root = pattern.Substring(0, pattern.Length - 3);
                return root.Length == 0 || path.StartsWith(root + "/", StringComparison.OrdinalIgnoreCase) || string.Equals(path, root, StringComparison.OrdinalIgnoreCase);
            }
            if (pattern.EndsWith("/*"))
            {
                string root = pattern.Substring(0, pattern.Length - 2);
                return path.StartsWith(root + "/", StringComparison.OrdinalIgnoreCase) && path.IndexOf('/', root.Length + 1) < 0;
            }
            return string.Equals(path, pattern, StringComparison.OrdinalIgnoreCase);
        }

        private static string RegistryKey(string scope, string path) => (scope ?? string.Empty) + "|" + NormalizePath(path);

        public static string Format(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public sealed class TfsIdentity
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string AccountName { get; set; }
        public string DisplayName { get; set; }
        public string UniqueName { get; set; }
        public bool IsContainer { get; set; }
        public bool IsAdministrator { get; set; }
    }

    public sealed class ProjectData
    {
        public int Id { get; set; }
        public Guid Guid { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string ProcessTemplate { get; set; }
        public string Uri => "vstfs:///Classification/TeamProject/" + Guid;
        public NodeData AreaRoot { get; set; }
        public NodeData IterationRoot { get; set; }
        public List<WorkItemTypeData> WorkItemTypes { get; } = new List<WorkItemTypeData>();
        public List<TeamData> Teams { get; } = new List<TeamData>();

        public TeamData DefaultTeam => Teams.FirstOrDefault(t => t.IsDefault) ?? Teams.FirstOrDefault();

        public WorkItemTypeData FindType(string name) => WorkItemTypes.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));

        public NodeData FindNode(int id)
        {
            return AreaRoot.Descendants().Concat(IterationRoot.Descendants()).FirstOrDefault(n => n.Id == id);
        }

        /// <summary>Finds a node by its full path ("Project\A\B") or its path below the root ("A\B").</summary>
        public NodeData FindNode(string path, bool area)
        {
            NodeData root = area ? AreaRoot : IterationRoot;
            string trimmed = (path ?? string.Empty).Trim('\\');
            if (trimmed.Length == 0 || string.Equals(trimmed, Name, StringComparison.OrdinalIgnoreCase)) return root;
            if (trimmed.StartsWith(Name + "\\", StringComparison.OrdinalIgnoreCase))
            {
                NodeData full = root.Descendants().FirstOrDefault(n => string.Equals(n.Path, trimmed, StringComparison.OrdinalIgnoreCase));
                if (full != null) return full;
            }
            return root.Descendants().FirstOrDefault(n => string.Equals(n.Path, Name + "\\" + trimmed, StringComparison.OrdinalIgnoreCase));
        }
    }

    public sealed class NodeData
    {
        public int Id { get; set; }
        public Guid Guid { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public NodeData Parent { get; set; }
        public ProjectData Project { get; set; }
        public bool IsArea { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? FinishDate { get; set; }
        public List<NodeData> Children { get; } = new List<NodeData>();

        public string Path => Parent == null ? Project.Name : Parent.Path + "\\" + Name;
        public string Uri => "vstfs:///Classification/Node/" + Guid;
        public bool IsRoot => Parent == null;

        /// <summary>The node's descendants, depth first, without the node itself.</summary>
        public IEnumerable<NodeData> Descendants()
        {
            foreach (NodeData child in Children)
            {
                yield return child;
                foreach (NodeData grandChild in child.Descendants()) yield return grandChild;
            }
        }
    }

    public sealed class FieldData
    {
        public string Name { get; set; }
        public string ReferenceName { get; set; }
        /// <summary>String, Integer, Double, DateTime, PlainText, Html, TreePath, History or Boolean.</summary>
        public string Type { get; set; }
        public List<string> AllowedValues { get; } = new List<string>();
        public bool Required { get; set; }
        public string HelpText { get; set; }
    }

    public sealed class TransitionData
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Reason { get; set; }
    }

    public sealed class WorkItemTypeData
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public ProjectData Project { get; set; }
        public List<FieldData> Fields { get; } = new List<FieldData>();
        public List<string> States { get; } = new List<string>();
        public List<TransitionData> Transitions { get; } = new List<TransitionData>();

        public string InitialState => Transitions.Where(t => string.IsNullOrEmpty(t.From)).Select(t => t.To).FirstOrDefault() ?? States.FirstOrDefault();

        public FieldData FindField(string nameOrReference)
        {
            return Fields.FirstOrDefault(f => string.Equals(f.ReferenceName, nameOrReference, StringComparison.OrdinalIgnoreCase))
                ?? Fields.FirstOrDefault(f => string.Equals(f.Name, nameOrReference, StringComparison.OrdinalIgnoreCase));
        }

        public bool AllowsTransition(string from, string to)
        {
            if (string.Equals(from ?? string.Empty, to ?? string.Empty, StringComparison.OrdinalIgnoreCase)) return true;
            return Transitions.Any(t => string.Equals(t.From ?? string.Empty, from ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                && string.Equals(t.To, to, StringComparison.OrdinalIgnoreCase));
        }
    }

    public sealed class RevisionData
    {
        public int Rev { get; set; }
        public DateTime ChangedDate { get; set; }
        public Dictionary<string, object> Values { get; set; }
    }

    public sealed class WorkItemData
    {
        public int Id { get; set; }
        public ProjectData Project { get; set; }
        public WorkItemTypeData Type { get; set; }
        public List<RevisionData> Revisions { get; } = new List<RevisionData>();

        public Dictionary<string, object> Current => Revisions[Revisions.Count - 1].Values;

        /// <summary>The field values as they stood at the given time, or null before the item existed.</summary>
        public Dictionary<string, object> AsOf(DateTime time)
        {
            return Revisions.LastOrDefault(r => r.ChangedDate <= time)?.Values;
        }
    }

    public sealed class LinkTypeData
    {
        public string ReferenceName { get; set; }
        public string ForwardName { get; set; }
        public string ReverseName { get; set; }
        /// <summary>Network, DirectedNetwork, Dependency or Tree.</summary>
        public string Topology { get; set; }
        public int Id { get; set; }
        public bool IsDirectional => Topology != "Network";
        public string ForwardImmutableName => IsDirectional ? ReferenceName + "-Forward" : ReferenceName;
        public string ReverseImmutableName => IsDirectional ? ReferenceName + "-Reverse" : ReferenceName;
    }

    public sealed class LinkData
    {
        public int SourceId { get; set; }
        public int TargetId { get; set; }
        public LinkTypeData LinkType { get; set; }
        public DateTime Added { get; set; }
        public DateTime? Removed { get; set; }
    }

    public sealed class TeamData
    {
        public Guid Id => Identity.Id;
        public string Name { get; set; }
        public ProjectData Project { get; set; }
        public bool IsDefault { get; set; }
        public TfsIdentity Identity { get; set; }
        public List<TfsIdentity> Members { get; } = new List<TfsIdentity>();
        public string BacklogIterationPath { get; set; }
        public List<string> IterationPaths { get; } = new List<string>();
        public string TeamField { get; set; } = "System.AreaPath";
        public List<KeyValuePair<string, bool>> TeamFieldValues { get; } = new List<KeyValuePair<string, bool>>();
        public List<DayOfWeek> DaysOff { get; } = new List<DayOfWeek>();
        /// <summary>Capacity per iteration path and member: hours per day and activity.</summary>
        public List<CapacityData> Capacities { get; } = new List<CapacityData>();
    }

    public sealed class CapacityData
    {
        public string IterationPath { get; set; }
        public TfsIdentity Member { get; set; }
        public double HoursPerDay { get; set; }
        public string Activity { get; set; }
        public List<KeyValuePair<DateTime, DateTime>> DaysOff { get; } = new List<KeyValuePair<DateTime, DateTime>>();
    }
}
