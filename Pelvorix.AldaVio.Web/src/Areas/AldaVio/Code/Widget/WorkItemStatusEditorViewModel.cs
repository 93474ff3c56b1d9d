using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public class WorkItemStatusEditorViewModel : WidgetEditorViewModel
    {
        /// <summary>
        /// The work item types the widget may list, those chosen marked selected.
        /// </summary>
        public List<SelectListItem> WorkItemTypes { get; set; }
    }
}
