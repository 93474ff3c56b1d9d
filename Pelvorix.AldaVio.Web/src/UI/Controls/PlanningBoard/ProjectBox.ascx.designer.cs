using System.Web.UI;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class ProjectBox
    {
        protected UpdatePanel upnlProjectBox;
    }
}
