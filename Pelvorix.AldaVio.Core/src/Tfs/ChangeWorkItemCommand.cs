using System.Collections;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// Field changes queued for one work item and applied together. The command is also a list of
    /// changes holding only itself, so a single command can be passed where a change list is
    /// expected.
    /// </summary>
    public class ChangeWorkItemCommand : IWorkItemChange, IEnumerable<IWorkItemChange>
    {
        private readonly List<KeyValuePair<string, object>> changes = new List<KeyValuePair<string, object>>();

        public ChangeWorkItemCommand(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }

        /// <summary>
        /// Queues a field value; fields are set in the order given.
        /// </summary>
        public ChangeWorkItemCommand Set(string fieldName, object value)
        {
            changes.Add(new KeyValuePair<string, object>(fieldName, value));
            return this;
        }

        public void ApplyChange(IWorkItem subject)
        {
            foreach (var change in changes)
            {
                subject.Set(change.Key, change.Value);
            }
        }

        public IEnumerator<IWorkItemChange> GetEnumerator()
        {
            yield return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
