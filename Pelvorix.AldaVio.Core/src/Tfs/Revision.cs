using System;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// One saved revision of a work item: its number, when it was saved, and every field value it
    /// held then, keyed by reference name.
    /// </summary>
    public class Revision
    {
        public Revision()
        {
            Fields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        public int WorkItemId { get; set; }

        public int Rev { get; set; }

        public DateTime ChangedDate { get; set; }

        public IDictionary<string, object> Fields { get; set; }
    }
}
