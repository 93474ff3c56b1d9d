/*
 * Renders the root backlog box of the planning board side panel. On render it takes the root
 * backlog from the cache service. Only on the first, non-postback request does it register that
 * backlog with PlanningBoard.sidePanel.iterations. UpdatePanel registers it again and refreshes
 * the update panel when a host asks. The helpers give CSS classes for selection and for the
 * retain-selection lock, and a select script while the root is not selected.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Classes.Session;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class ProjectBox : AldaVioControl
    {
        readonly IBacklogCacheService backlogCacheService = ClientContainer.Instance.Resolve<IBacklogCacheService>();
        protected Backlog backlog;
        protected bool Selected { get { return backlog.Id == userContext.Project.IterationId; } }

        protected override void RenderUserControl()
        {
            base.RenderUserControl();
            // Selected, the helpers and UpdatePanel all read backlog, so they rely on this
            // assignment having run.
            backlog = backlogCacheService.RootBacklog;

            // Postbacks skip registration here, so after a postback the script is re-registered
            // only through UpdatePanel.
            if (Page.IsPostBack) return;
            RegisterDroppableScript();    
        }

        public void UpdatePanel()
        {
            RegisterDroppableScript();
            upnlProjectBox.Update();
        }

        protected void RegisterDroppableScript()
        {
            var jsScript = string.Format(@"PlanningBoard.sidePanel.iterations.add({0});", backlog.Id);
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), ClientID + "RegisterDroppableScript", jsScript, true);
        }

        protected string GetSelectedClass()
        {
            return (!Selected) ? "notSelected" : "selected";
        }

        protected string GetRetainSelectionClass()
        {
            return (!userContext.Project.RetainSelectionAcrossBoards) ? "unlocked" : "locked";
        }

        /// <summary>
        /// An already selected root gets no click script.
        /// </summary>
        protected string GetActionScript()
        {
            return !Selected ? string.Format(@"PlanningBoard.sidePanel.iterations.getById({0}).selectIteration();", backlog.Id) : "";
        }
    }
}
