namespace Pelvorix.AldaVio.Core.Widget.WorkItemStatus
{
    /// <summary>
    /// One work item row. AssignedTo falls back to the empty string, and Effort is null without the
    /// effort field.
    /// </summary>
    public class WorkItemStatusItem
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Type { get; set; }

        public string State { get; set; }

        public bool IsDone { get; set; }

        public string AssignedTo { get; set; }

        public double? Effort { get; set; }
    }
}
