using Microsoft.TeamFoundation.WebAccess.Controls;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Web.Classes.Menus
{
    /// <summary>
    /// The burndown reports of the board, each opened in the report viewer.
    /// </summary>
    public class ReportsMenu : MenuItem
    {
        public ReportsMenu(string queryString, BoardType boardType)
        {
            Id = "Reports";
            Text = Resources.FeatureDashboardBurndowns;
            // The item ids are the command names passed to the report viewer as commandName.
            ChildItems.Add(CreateReportMenuItem("HourBurndownCommand", Resources.BurndownTitle, queryString, boardType));
            ChildItems.Add(CreateReportMenuItem("StoryPointBurndownCommand", Resources.StoryPointBurndown, queryString, boardType));
        }

        private static MenuItem CreateReportMenuItem(string commandName, string title, string queryString, BoardType boardType)
        {
            // The board type is written by its enum name, and queryString is appended after '&'
            // exactly as given, so it must already be URL-encoded.
            return new MenuItem
            {
                Id = commandName,
                Text = title,
                Action = string.Format("window.open('reportviewer.aspx?commandName={0}&boardType={1}&{2}', '', 'status=1,toolbar=1');", commandName, boardType, queryString)
            };
        }
    }
}
