using Pelvorix.AldaVio.Services.Configuration.Types;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Pelvorix.AldaVio.Web.Classes.Presenters;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public partial class JSResources : System.Web.UI.UserControl
    {
    }
}
