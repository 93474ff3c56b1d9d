using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.UI.Controls.ContextMenu
{
    /// <summary>
    /// The task board's card menu, which offers the work item types that it is given.
    /// </summary>
    public partial class ContextMenu : AldaVioControl
    {
        public List<string> AllowedWorkItemTypes { get; set; }
    }
}
