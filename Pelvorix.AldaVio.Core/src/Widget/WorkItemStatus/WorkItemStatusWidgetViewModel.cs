using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Widget.WorkItemStatus
{
    public class WorkItemStatusWidgetViewModel
    {
        /// <summary>
        /// Items starts as an empty list, so the model is never handed out with a null list unless
        /// it is set to null.
        /// </summary>
        public WorkItemStatusWidgetViewModel()
        {
            Items = new List<WorkItemStatusItem>();
        }

        public List<WorkItemStatusItem> Items { get; set; }
    }
}
