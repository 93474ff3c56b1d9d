using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Daily.Models
{
    /// <summary>
    /// One work item of the stand-up: a requirement with its tasks as children, or a task,
    /// impediment or blocked task on its own.
    /// </summary>
    public class DailyWorkItem
    {
        public DailyWorkItem()
        {
            Children = new List<DailyWorkItem>();
        }

        public int Id { get; set; }

        public string Title { get; set; }

        public string Type { get; set; }

        public string State { get; set; }

        public string AssignedTo { get; set; }

        /// <summary>
        /// Null when the type has no effort field or the value is empty.
        /// </summary>
        public double? Effort { get; set; }

        public double? RemainingWork { get; set; }

        public bool IsBlocked { get; set; }

        public string[] Tags { get; set; }

        public List<DailyWorkItem> Children { get; set; }
    }
}
