/*
 * A menu item that toggles the page's header toolbar element on the client and then fires a resize
 * so the layout adjusts.
 */
using Microsoft.TeamFoundation.WebAccess.Controls;

namespace Pelvorix.AldaVio.Web.Classes.Menus
{
    public class ToggleToolbarMenu : Microsoft.TeamFoundation.WebAccess.Controls.MenuItem
    {
        public ToggleToolbarMenu()
        {          
            Id = "ToggleToolbar";
            Text = "Toggle Toolbar";
            Action = "$('#ctl00_c_headerToolbar').toggle(); JsUtility.fireResize(this, []);";
        }
    }
}
