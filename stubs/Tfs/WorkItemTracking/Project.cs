// TFS stand-in: a team project of the work item store, its classification nodes and work item types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TfsStandIn;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class Project
    {
        internal Project(WorkItemStore store, ProjectData data)
        {
            Store = store;
            Data = data;
        }

        internal ProjectData Data { get; }

        public WorkItemStore Store { get; }

        public int Id => Data.Id;

        public string Name => Data.Name;

        public Guid Guid => Data.Guid;

        public Uri Uri => new Uri(Data.Uri);

        public NodeCollection AreaRootNodes => new NodeCollection(Data.AreaRoot.Children.Select(n => new Node(this, n)));

        public NodeCollection IterationRootNodes => new NodeCollection(Data.IterationRoot.Children.Select(n => new Node(this, n)));

        public WorkItemTypeCollection WorkItemTypes => new WorkItemTypeCollection(this);

        /// <summary>Whether the connected identity may change the project's work items: any identity of the collection may.</summary>
        public bool HasWorkItemWriteRights => Store.TeamProjectCollection.AuthorizedIdentity != null;

        /// <summary>Finds an area or iteration node of the project by its id.</summary>
        public Node FindNodeInSubTree(int id)
        {
            NodeData node = Data.FindNode(id);
            if (node == null) throw new DeniedOrNotExistException("TF26193: The node " + id + " does not exist in project " + Name + ".");
            return new Node(this, node);
        }

        /// <summary>Finds a node by its path below the area or iteration root.</summary>
        public Node FindNodeInSubTree(string path, Node.TreeType treeType)
        {
            NodeData root = treeType == Node.TreeType.Area ? Data.AreaRoot : Data.IterationRoot;
            NodeData node = root.Descendants().FirstOrDefault(n => string.Equals(n.Path, Name + "\\" + path.Trim('\\'), StringComparison.OrdinalIgnoreCase));
            if (node == null) throw new DeniedOrNotExistException("TF26193: The node " + path + " does not exist in project " + Name + ".");
            return new Node(this, node);
        }

        public override bool Equals(object obj) => obj is Project other && other.Id == Id;

        public override int GetHashCode() => Id;
    }

    public class Node
    {
        public enum TreeType
        {
            Area,
            Iteration
        }

        internal Node(Project project, NodeData data)
        {
            Project = project;
            Data = data;
        }

        internal NodeData Data { get; }

        public Project Project { get; }

        public int Id => Data.Id;

        public string Name => Data.Name;

        public string Path => Data.Path;

        public Uri Uri => new Uri(Data.Uri);

        public NodeCollection ChildNodes => new NodeCollection(Data.Children.Select(n => new Node(Project, n)));

        public bool HasChildNodes => Data.Children.Count > 0;

        public override bool Equals(object obj) => obj is Node other && other.Id == Id && other.Data.IsArea == Data.IsArea;

        public override int GetHashCode() => Id;
    }

    public class NodeCollection : IEnumerable
    {
        private readonly List<Node> nodes;

        internal NodeCollection(IEnumerable<Node> nodes)
        {
            this.nodes = nodes.ToList();
        }

        public int Count => nodes.Count;

        public Node this[int index] => nodes[index];

        public Node this[string name] => nodes.First(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator GetEnumerator() => nodes.GetEnumerator();
    }

    public class WorkItemType
    {
        internal WorkItemType(Project project, WorkItemTypeData data)
        {
            Project = project;
            Data = data;
        }

        internal WorkItemTypeData Data { get; }

        public Project Project { get; }

        public WorkItemStore Store => Project.Store;

        public string Name => Data.Name;

        public string Description => Data.Description;

        public FieldDefinitionCollection FieldDefinitions => new FieldDefinitionCollection(Data.Fields.Select(f => new FieldDefinition(f, Data)));

        public WorkItem NewWorkItem() => new WorkItem(this);

        /// <summary>The type's definition as WITD XML: its fields and its workflow.</summary>
        public System.Xml.XmlDocument Export(bool includeGlobalListsFlag) => WorkItemTypeDefinition.Export(Data);
    }

    public class WorkItemTypeCollection : IEnumerable<WorkItemType>
    {
        private readonly Project project;

        internal WorkItemTypeCollection(Project project)
        {
            this.project = project;
        }

        public int Count => project.Data.WorkItemTypes.Count;

        public WorkItemType this[string name]
        {
            get
            {
                WorkItemTypeData type = project.Data.FindType(name);
                if (type == null) throw new WorkItemTypeDeniedOrNotExistException("TF237090: The work item type " + name + " does not exist in project " + project.Name + ".");
                return new WorkItemType(project, type);
            }
        }

        public bool Contains(string name) => project.Data.FindType(name) != null;

        /// <summary>Adds or replaces a type from its WITD XML definition.</summary>
        public void Import(System.Xml.XmlElement element)
        {
            lock (project.Store.Server.Lock)
            {
                WorkItemTypeDefinition.Import(project.Data, element);
            }
        }

        public IEnumerator<WorkItemType> GetEnumerator() => project.Data.WorkItemTypes.Select(t => new WorkItemType(project, t)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class WorkItemTypeDeniedOrNotExistException : Exception
    {
        public WorkItemTypeDeniedOrNotExistException(string message) : base(message)
        {
        }
    }

    public enum FieldType
    {
        String,
        Integer,
        DateTime,
        PlainText,
        Html,
        TreePath,
        History,
        Double,
        Guid,
        Boolean
    }

    public class FieldDefinition
    {
        private readonly WorkItemTypeData type;

        internal FieldDefinition(FieldData data, WorkItemTypeData type = null)
        {
            Data = data;
            this.type = type;
        }

        internal FieldData Data { get; }

        public string Name => Data.Name;

        public string ReferenceName => Data.ReferenceName;

        public FieldType FieldType => (FieldType)Enum.Parse(typeof(FieldType), Data.Type);

        public string HelpText => Data.HelpText;

        /// <summary>The values the field takes; for the state field, the states of the type.</summary>
        public AllowedValuesCollection AllowedValues => new AllowedValuesCollection(Data.ReferenceName == "System.State" && type != null ? type.States : Data.AllowedValues);

    }

    public class FieldDefinitionCollection : IEnumerable<FieldDefinition>
    {
        private readonly List<FieldDefinition> definitions;

        internal FieldDefinitionCollection(IEnumerable<FieldDefinition> definitions)
        {
            this.definitions = definitions.ToList();
        }

        public int Count => definitions.Count;

        public FieldDefinition this[string name]
        {
            get
            {
                FieldDefinition definition = Find(name);
                if (definition == null) throw new FieldDefinitionNotExistException("TF26027: The field " + name + " does not exist.");
                return definition;
            }
        }

        public bool Contains(string name) => Find(name) != null;

        private FieldDefinition Find(string name)
        {
            return definitions.FirstOrDefault(d => string.Equals(d.ReferenceName, name, StringComparison.OrdinalIgnoreCase))
                ?? definitions.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<FieldDefinition> GetEnumerator() => definitions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AllowedValuesCollection : IEnumerable<string>
    {
        private readonly List<string> values;

        internal AllowedValuesCollection(IEnumerable<string> values)
        {
            this.values = values.ToList();
        }

        public int Count => values.Count;

        public string this[int index] => values[index];

        public bool Contains(string value) => values.Contains(value);

        public IEnumerator<string> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
