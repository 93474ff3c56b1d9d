/*
 * Menu item that sends the browser to the estimation zone page for the current page's project. The
 * constructor sets its Id, Text and client-side Action right away.
 */
using Microsoft.TeamFoundation.WebAccess.Controls;
using Microsoft.TeamFoundation.WebAccess.UI;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Settings;
using Pelvorix.AldaVio.Web.UI.Pages;
using System.Web.UI;

namespace Pelvorix.AldaVio.Web.Classes.Menus
{
    public class EstimationZoneLinkMenu : MenuItem
    {
        private readonly WebAccessPage aldaVioPageBase;

        public EstimationZoneLinkMenu(WebAccessPage aldaVioPageBase)
        {
            this.aldaVioPageBase = aldaVioPageBase;
            CreateMenu();
        }

        private void CreateMenu()
        {
            Id = Resources.EstimationBoard;

            Text = Resources.EstimationBoard;

            // Action is JavaScript run in the browser. The pguid query value is the project guid
            // read from the page locator.
            Action = string.Format("location.href = 'estimationzone.aspx?pguid={0}';", WebAccessUtilities.GetProjectGuidFrom(aldaVioPageBase.Locator));
        }
    }
}
