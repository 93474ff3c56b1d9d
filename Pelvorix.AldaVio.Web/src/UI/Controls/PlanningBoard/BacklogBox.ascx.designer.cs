using System.Web.UI;
using System.Web.UI.WebControls;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class BacklogBox
    {
        protected UpdatePanel upnlIterationBox;
        protected PlaceHolder pnlPushPins;
        protected PlaceHolder plhSprintDetails;
    }
}
