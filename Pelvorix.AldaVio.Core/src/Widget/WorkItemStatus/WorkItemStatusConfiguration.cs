using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Widget.WorkItemStatus
{
    public class WorkItemStatusConfiguration : WidgetConfiguration
    {
        public WorkItemStatusConfiguration()
        {
            WorkItemTypes = new List<string>();
        }

        /// <summary>
        /// The types listed; none chosen lists every type.
        /// </summary>
        public List<string> WorkItemTypes { get; set; }
    }
}
