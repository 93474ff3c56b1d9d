/*
 * Renders a report page that picks its report by name from the query string. OnInit runs the base
 * initialisation and then registers the page's dependencies. RenderPage reads the command name and
 * board type from the query string, sets the heading, resolves the named IReportViewerCommand from
 * the container and stores its output in reportData. The page passes itself to the command, so the
 * command can read page state such as boardType, which is set before the command runs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.TeamFoundation.WebAccess.UI;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.AldaVio.Classes;
using Pelvorix.AldaVio.Web.AldaVio.Classes.Commands;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.AldaVio.UI.Pages
{
    public class ReportViewer : AldaVioPage, IReportViewer
    {
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl reportTitle;

        /// <summary>
        /// Holds the string returned by the report command. It is only filled during RenderPage, so
        /// it stays null until then.
        /// </summary>
        protected string reportData { get; private set; }
        
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            RegisterPageDependencies();
        }

        private void RegisterPageDependencies()
        {
            new ReportViewerDependencies(this).RegisterDependencies();
        }

        protected override void RenderPage()
        {
            base.RenderPage();

            string commandName = Request.QueryString["commandName"];
            // Enum.Parse throws if the boardType query value is missing or is not a BoardType
            // member name, so the report never runs without a valid board type.
            boardType = (BoardType)Enum.Parse(typeof(BoardType), Request.QueryString["boardType"]);

            ShowReportTitle(commandName);

            // The command name from the query string is used directly as the registration name in
            // the container, and the command gets an empty parameter string.
            IReportViewerCommand reportCommand = ClientContainer.Instance.Resolve<IReportViewerCommand>(commandName);
            reportData = reportCommand.Execute(this, string.Empty);
        }

        /// <summary>
        /// The two checks are independent, and any other command name leaves the title control's
        /// existing text unchanged.
        /// </summary>
        private void ShowReportTitle(string commandName)
        {
            if (commandName == "StoryPointBurndownCommand")
            {
                reportTitle.InnerText = Resources.StoryPointBurndown;
            }

            if (commandName == "HourBurndownCommand")
            {
                reportTitle.InnerText = Resources.BurndownTitle;
            }
        }

    }
}
