// TFS stand-in: the work item store of a team project collection, over the in-memory collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using TfsStandIn;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class WorkItemStore
    {
        public WorkItemStore(TfsTeamProjectCollection teamProjectCollection)
        {
            TeamProjectCollection = teamProjectCollection;
            Server = teamProjectCollection.Server;
            Projects = new ProjectCollection(this);
            WorkItemLinkTypes = new WorkItemLinkTypeCollection(Server.LinkTypes.Select(l => new WorkItemLinkType(l)));
        }

        internal TfsServer Server { get; }

        public TfsTeamProjectCollection TeamProjectCollection { get; }

        public ProjectCollection Projects { get; }

        public WorkItemLinkTypeCollection WorkItemLinkTypes { get; }

        /// <summary>The identity that saves through this store.</summary>
        internal TfsIdentity User => TeamProjectCollection.AuthorizedTfsIdentity;

        public WorkItem GetWorkItem(int id)
        {
            lock (Server.Lock)
            {
                if (!Server.WorkItems.TryGetValue(id, out WorkItemData data))
                    throw new DeniedOrNotExistException("TF26198: The work item does not exist, or you do not have permission to access it.");
                return new WorkItem(this, data);
            }
        }

        /// <summary>Validates every item first, then saves them one after the other.</summary>
        public void BatchSave(WorkItem[] workItems)
        {
            // TFS BatchSave returns the errors of the items that failed; this stub returns
            // nothing. It throws if any item is invalid, and a failing save stops the rest, with
            // the earlier items already saved.
            if (workItems.Any(w => !w.IsValid()))
                throw new ValidationException("TF237124: Work Item is not ready to save");
            foreach (WorkItem workItem in workItems) workItem.Save();
        }

        public string GetValidDisplayName(TeamFoundationIdentity identity)
        {
            return identity.DisplayName;
        }

        public string GetValidDisplayName(string displayName, string uniqueName)
        {
            // A display name that two identities share is told apart by the unique name.
            lock (Server.Lock)
            {
                return Server.Identities.Count(i => string.Equals(i.DisplayName, displayName, StringComparison.OrdinalIgnoreCase)) > 1
                    ? displayName + " <" + uniqueName + ">"
                    : displayName;
            }
        }

    }

    public class ProjectCollection : IEnumerable<Project>
    {
        private readonly WorkItemStore store;

        internal ProjectCollection(WorkItemStore store)
        {
            this.store = store;
        }

        public int Count => store.Server.Projects.Count;

        public Project this[string name]
        {
            get
            {
                ProjectData data = store.Server.FindProject(name);
                if (data == null) throw new DeniedOrNotExistException("TF200016: The project " + name + " does not exist.");
                return new Project(store, data);
            }
        }

        public Project GetById(int id)
        {
            ProjectData data = store.Server.FindProject(id);
            if (data == null) throw new DeniedOrNotExistException("TF200016: The project with id " + id + " does not exist.");
            return new Project(store, data);
        }

        public bool Contains(string name) => store.Server.FindProject(name) != null;

        public IEnumerator<Project> GetEnumerator() => store.Server.Projects.Select(p => new Project(store, p)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class WorkItemCollection : IList
    {
        private readonly List<WorkItem> items;

        internal WorkItemCollection(IEnumerable<WorkItem> items)
        {
            this.items = items.ToList();
        }

        public int Count => items.Count;

        public WorkItem this[int index] => items[index];

        object IList.this[int index]
        {
            get => items[index];
            set => throw new NotSupportedException();
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();

        public bool IsReadOnly => true;

        public bool IsFixedSize => true;

        public object SyncRoot => this;

        public bool IsSynchronized => false;

        public bool Contains(object value) => items.Contains(value as WorkItem);

        public int IndexOf(object value) => items.IndexOf(value as WorkItem);

        public void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);

        int IList.Add(object value) => throw new NotSupportedException();

        void IList.Clear() => throw new NotSupportedException();

        void IList.Insert(int index, object value) => throw new NotSupportedException();

        void IList.Remove(object value) => throw new NotSupportedException();

        void IList.RemoveAt(int index) => throw new NotSupportedException();
    }

    public class DeniedOrNotExistException : Exception
    {
        public DeniedOrNotExistException(string message) : base(message)
        {
        }
    }

    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message)
        {
        }
    }

    public class WorkItemLinkValidationException : ValidationException
    {
        public WorkItemLinkValidationException(string message) : base(message)
        {
        }
    }

    public class FieldDefinitionNotExistException : Exception
    {
        public FieldDefinitionNotExistException(string message) : base(message)
        {
        }
    }
}
