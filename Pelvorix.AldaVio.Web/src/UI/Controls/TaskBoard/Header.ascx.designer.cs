using System.Web.UI;
using System.Web.UI.WebControls;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public partial class Header
    {
        protected UpdatePanel pnlIterations;
        protected DropDownList lstIterations;
        protected PlaceHolder plhSprintDetails;
        protected DropDownList userList;
        protected ViewSelector viewSelector;
        protected HeaderPagination pagination;
        protected DropDownList DropDownListAreas;
        protected UpdatePanel pnlWorkItemTypes;
        protected Repeater rptWorkItemTypes;
    }
}
