// TFS stand-in: a work item as the client object model sees it: a working copy of the latest
// revision, validated against its type (states, transitions, allowed values, paths, required
// fields) and saved as a new revision with its link changes; its saved revisions can be read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TfsStandIn;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class WorkItem
    {
        private Dictionary<string, object> original;
        internal Dictionary<string, object> Values;
        internal readonly List<LinkChange> LinkChanges = new List<LinkChange>();

        public WorkItem(WorkItemType type)
        {
            Type = type;
            Store = type.Store;
            original = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                ["System.WorkItemType"] = type.Name,
                ["System.TeamProject"] = type.Project.Name,
                ["System.State"] = type.Data.InitialState,
                ["System.Reason"] = "New",
                ["System.AreaPath"] = type.Project.Name,
                ["System.AreaId"] = type.Project.Id,
                ["System.IterationPath"] = type.Project.Name,
                ["System.IterationId"] = type.Project.Id
            };
            Fields = new FieldCollection(this);
        }

        /// <summary>Opens the item at its latest revision, or at the revision given (an as-of query).</summary>
        internal WorkItem(WorkItemStore store, WorkItemData data, Dictionary<string, object> revision = null)
        {
            Store = store;
            Data = data;
            Type = new WorkItemType(new Project(store, data.Project), data.Type);
            Load(revision);
            Fields = new FieldCollection(this);
        }

        internal WorkItemData Data { get; private set; }

        public WorkItemStore Store { get; }

        public WorkItemType Type { get; }

        public Project Project => Type.Project;

        public FieldCollection Fields { get; }

        public int Id => Data?.Id ?? 0;

        public bool IsNew => Data == null;

        /// <summary>
        /// This stub always reports false; in TFS this is true when the user may not read the item.
        /// </summary>
        public bool IsAccessDenied => false;

        public object this[string name]
        {
            get => Fields[name].Value;
            set => Fields[name].Value = value;
        }

        public string State
        {
            get => (string)this["System.State"];
            set => this["System.State"] = value;
        }

        public string Title
        {
            get => (string)this["System.Title"];
            set => this["System.Title"] = value;
        }

        public int AreaId
        {
            get => (int)this["System.AreaId"];
            set => this["System.AreaId"] = value;
        }

        public int IterationId
        {
            get => (int)this["System.IterationId"];
            set => this["System.IterationId"] = value;
        }

        public WorkItemLinkCollection WorkItemLinks => new WorkItemLinkCollection(this);

        /// <summary>The saved revisions, oldest first, each with the field values it held.</summary>
        public RevisionCollection Revisions
        {
            get
            {
                if (Data == null) return new RevisionCollection(new List<Revision>());
                lock (Store.Server.Lock)
                {
                    return new RevisionCollection(Data.Revisions.Select((r, i) => new Revision(this, r.Values, i)).ToList());
                }
            }
        }

        public bool IsDirty => LinkChanges.Count > 0 || Values.Any(v => !Equals(v.Value, original.TryGetValue(v.Key, out object o) ? o : null));

        /// <summary>The fields whose values the type does not allow.</summary>
        public ArrayList Validate()
        {
            return new ArrayList(Fields.Cast<Field>().Where(f => f.Status != FieldStatus.Valid).ToList());
        }

        public bool IsValid() => Validate().Count == 0;

        public void Save()
        {
            if (!IsValid()) throw new ValidationException("TF237124: Work Item is not ready to save");
            TfsServer server = Store.Server;
            lock (server.Lock)
            {
                if (Data != null && Data.Revisions.Count != Convert.ToInt32(original["System.Rev"]))
                    throw new ValidationException("TF26201: This work item has unsaved changes and was changed by someone else since it was opened. Refresh it and save again.");
                List<LinkData> removed = LinkChange.Removed(server, LinkChanges);
                foreach (LinkChange change in LinkChanges) change.Check(server, this, removed);

                DateTime now = server.NextChangeTime();
                string user = Store.User.DisplayName;
                if (Data == null)
                {
                    Data = new WorkItemData { Id = server.NewWorkItemId(), Project = Type.Project.Data, Type = Type.Data };
                    server.WorkItems.Add(Data.Id, Data);
                    Values["System.Id"] = Data.Id;
                    Values["System.CreatedDate"] = now;
                    Values["System.CreatedBy"] = user;
                }
                string from = original.TryGetValue("System.State", out object state) ? (string)state : null;
                if (!string.Equals(from, State, StringComparison.OrdinalIgnoreCase))
                {
                    // Here the reason comes from the state alone, "New" or "Moved to" the new
                    // state; TFS takes the default reason of the matching transition in the type
                    // definition.
                    Values["System.Reason"] = from == null ? "New" : "Moved to " + State;
                    // The closed date is stamped here only for states named Done or Closed, while
                    // in TFS such stamps come from the rules of the type definition.
                    if (Type.Data.FindField("Microsoft.VSTS.Common.ClosedDate") != null)
                        Values["Microsoft.VSTS.Common.ClosedDate"] = State == "Done" || State == "Closed" ? (object)now : null;
                }
                var revision = new Dictionary<string, object>(Values, StringComparer.OrdinalIgnoreCase)
                {
                    ["System.Rev"] = Data.Revisions.Count + 1,
                    ["System.ChangedDate"] = now,
                    ["System.ChangedBy"] = user
                };
                Data.Revisions.Add(new RevisionData { Rev = Data.Revisions.Count + 1, ChangedDate = now, Values = revision });
                foreach (LinkChange change in LinkChanges.OrderBy(c => c.Added)) change.Apply(server, this, now);
                LinkChanges.Clear();
                Load();
            }
        }

        private void Load(Dictionary<string, object> revision = null)
        {
            original = revision ?? Data.Current;
            Values = new Dictionary<string, object>(original, StringComparer.OrdinalIgnoreCase);
            Values.Remove("System.History");
        }

        internal object OriginalValue(string referenceName) => original.TryGetValue(referenceName, out object value) ? value : null;

        /// <summary>Sets a field, keeping a path and its node id in step as the server does.</summary>
        internal void SetValue(FieldData field, object value)
        {
            string reference = field.ReferenceName;
            if (reference == "System.AreaPath" || reference == "System.IterationPath")
            {
                NodeData node = Project.Data.FindNode(Convert.ToString(value), reference == "System.AreaPath");
                Values[reference] = node?.Path ?? Convert.ToString(value);
                Values[reference == "System.AreaPath" ? "System.AreaId" : "System.IterationId"] = node?.Id ?? -1;
                return;
            }
            if (reference == "System.AreaId" || reference == "System.IterationId")
            {
                NodeData node = Project.Data.FindNode(Convert.ToInt32(value));
                Values[reference] = Convert.ToInt32(value);
                if (node != null && node.IsArea == (reference == "System.AreaId"))
                    Values[reference == "System.AreaId" ? "System.AreaPath" : "System.IterationPath"] = node.Path;
                else Values[reference] = -1;
                return;
            }
            Values[reference] = value;
        }
    }

    /// <summary>One saved state of a work item; its fields read the values of that revision.</summary>
    public class Revision
    {
        private readonly WorkItem revision;

        internal Revision(WorkItem workItem, Dictionary<string, object> values, int index)
        {
            WorkItem = workItem;
            // Opened as of the revision, with the revision's history text kept.
            revision = new WorkItem(workItem.Store, workItem.Data, values);
            revision.Values = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
            Index = index;
        }

        public WorkItem WorkItem { get; }

        /// <summary>The position in the item's revisions, from 0.</summary>
        public int Index { get; }

        public FieldCollection Fields => revision.Fields;

        public object this[string name] => revision[name];
    }

    public class RevisionCollection : IEnumerable<Revision>
    {
        private readonly List<Revision> revisions;

        internal RevisionCollection(List<Revision> revisions)
        {
            this.revisions = revisions;
        }

        public int Count => revisions.Count;

        public Revision this[int index] => revisions[index];

        public IEnumerator<Revision> GetEnumerator() => revisions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum FieldStatus
    {
        Valid,
        InvalidEmpty,
        InvalidNotEmpty,
        InvalidFormat,
        InvalidListValue,
        InvalidOldValue,
        InvalidNotOldValue,
        InvalidEmptyOrOldValue,
        InvalidNotEmptyOrOldValue,
        InvalidValueInOtherField,
        InvalidValueNotInOtherField,
        InvalidDate,
        InvalidTooLong,
        InvalidType,
        InvalidComputedField,
        InvalidPath,
        InvalidCharacters
    }

    public enum CoreField
    {
        Id = -3,
        Title = 1,
        State = 2,
        WorkItemType = 25,
        AreaPath = -7,
        IterationPath = -105,
        AssignedTo = 24,
        ChangedDate = -4
    }

    public static class CoreFieldReferenceNames
    {
        public const string AreaPath = "System.AreaPath";
    }

    public class Field
    {
        private readonly WorkItem workItem;

        internal Field(WorkItem workItem, FieldData data)
        {
            this.workItem = workItem;
            Data = data;
        }

        internal FieldData Data { get; }

        public string Name => Data.Name;

        public string ReferenceName => Data.ReferenceName;

        public FieldDefinition FieldDefinition => new FieldDefinition(Data);

        public object OriginalValue => workItem.OriginalValue(Data.ReferenceName);

        public object Value
        {
            get => workItem.Values.TryGetValue(Data.ReferenceName, out object value) ? value : null;
            set
            {
                object converted;
                try
                {
                    converted = FieldValues.Parse(Data, value);
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
                {
                    throw new ValidationException("TF26195: The value " + value + " is not valid for the field " + Name + ".");
                }
                workItem.SetValue(Data, converted);
            }
        }

        public bool IsValid => Status == FieldStatus.Valid;

        /// <summary>The server keeps the identity, revision, type, project and change stamps.</summary>
        public bool IsEditable => !new[] { "System.Id", "System.Rev", "System.WorkItemType", "System.TeamProject", "System.ChangedDate", "System.ChangedBy", "System.CreatedDate", "System.CreatedBy" }.Contains(Data.ReferenceName);

        /// <summary>The values the field may take now; for the state, the states the item can move to.</summary>
        public AllowedValuesCollection AllowedValues
        {
            get
            {
                if (Data.ReferenceName != "System.State") return new AllowedValuesCollection(Data.AllowedValues);
                string from = (string)OriginalValue;
                return new AllowedValuesCollection(workItem.Type.Data.States.Where(s => workItem.Type.Data.AllowsTransition(from, s)));
            }
        }

        public FieldStatus Status
        {
            get
            {
                object value = Value;
                bool empty = value == null || (value is string text && text.Length == 0);
                if (empty) return Data.Required ? FieldStatus.InvalidEmpty : FieldStatus.Valid;
                switch (Data.ReferenceName)
                {
                    case "System.State":
                        string from = (string)OriginalValue;
                        return workItem.Type.Data.States.Contains((string)value, StringComparer.OrdinalIgnoreCase)
                            && workItem.Type.Data.AllowsTransition(from, (string)value)
                            ? FieldStatus.Valid : FieldStatus.InvalidListValue;
                    case "System.AreaId":
                    case "System.IterationId":
                        return (int)value < 0 ? FieldStatus.InvalidPath : FieldStatus.Valid;
                    case "System.AreaPath":
                    case "System.IterationPath":
                        return workItem.Project.Data.FindNode((string)value, Data.ReferenceName == "System.AreaPath") == null
                            ? FieldStatus.InvalidPath : FieldStatus.Valid;
                    case "System.AssignedTo":
                        return workItem.Store.Server.FindIdentity((string)value) == null ? FieldStatus.InvalidListValue : FieldStatus.Valid;
                }
                return Data.AllowedValues.Count > 0 && !Data.AllowedValues.Contains(Convert.ToString(value)) ? FieldStatus.InvalidListValue : FieldStatus.Valid;
            }
        }
    }

    public class FieldCollection : IEnumerable
    {
        private readonly WorkItem workItem;

        internal FieldCollection(WorkItem workItem)
        {
            this.workItem = workItem;
        }

        public int Count => workItem.Type.Data.Fields.Count;

        public Field this[string name]
        {
            get
            {
                FieldData data = workItem.Type.Data.FindField(name);
                if (data == null) throw new FieldDefinitionNotExistException("TF26027: A field definition " + name + " in the work item type definition file does not exist.");
                return new Field(workItem, data);
            }
        }

        public Field this[CoreField field] => this[CoreReference(field)];

        public bool Contains(string name) => workItem.Type.Data.FindField(name) != null;

        public IEnumerator GetEnumerator() => workItem.Type.Data.Fields.Select(f => new Field(workItem, f)).ToList().GetEnumerator();

        private static string CoreReference(CoreField field)
        {
            switch (field)
            {
                case CoreField.Id: return "System.Id";
                case CoreField.Title: return "System.Title";
                case CoreField.State: return "System.State";
                case CoreField.WorkItemType: return "System.WorkItemType";
                case CoreField.AreaPath: return "System.AreaPath";
                case CoreField.IterationPath: return "System.IterationPath";
                case CoreField.AssignedTo: return "System.AssignedTo";
                default: return "System.ChangedDate";
            }
        }
    }
}
