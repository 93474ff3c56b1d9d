using System;

namespace Pelvorix.AldaVio.Core.Daily.History
{
    /// <summary>
    /// One change of one field of a work item, taken from two successive revisions. The first
    /// revision gives changes from null.
    /// </summary>
    public class FieldHistory
    {
        public int WorkItemId { get; set; }

        public string Field { get; set; }

        public DateTime ChangedDate { get; set; }

        public object OldValue { get; set; }

        public object NewValue { get; set; }
    }
}
