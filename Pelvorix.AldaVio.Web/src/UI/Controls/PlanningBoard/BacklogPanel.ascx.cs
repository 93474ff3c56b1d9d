/*
 * Side panel listing the current project's backlogs and areas in two repeaters. LoadSidePanel
 * binds both. UpdatePanel also reregisters the client init script and refreshes the iteration
 * update panel, the project box and each backlog box. On rendering, the recycle bin placeholder
 * shows only when the cloaked feature state is configured, and the init script is registered there
 * only on the first load. After a postback the script is registered through UpdatePanels instead.
 */
using System.Web.UI;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.UI.Pages;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class BacklogPanel : AldaVioControl
    {
        /// <summary>
        /// Resolved from the container on every access rather than kept in a field.
        /// </summary>
        private static IAreaRepository AreaRepository
        {
            get { return ClientContainer.Instance.Resolve<IAreaRepository>(); }
        }

        private bool AreaViewAll
        {
            get { return userContext.Favorites.ViewAllAreas; }
        }

        private bool IterationViewAll
        {
            get { return userContext.Favorites.ViewAllIterations; }
        }

        private IProject UTProject
        {
            get { return userContext.Project.CurrentProject; }
        }

        private readonly IBacklogRepository backlogRepository;

        public BacklogPanel()
        {
            // Resolved once per control instance, so the container must be set up before the
            // control is built.
            backlogRepository = ClientContainer.Instance.Resolve<IBacklogRepository>();
        }

        public void LoadSidePanel()
        {
            LoadBacklogs();
            LoadAreas();
        }

        public void UpdatePanel()
        {
            // Binding comes first so that UpdatePanels walks the freshly bound backlog items.
            LoadSidePanel();
            UpdatePanels();
        }

        protected virtual void LoadBacklogs()
        {
            rptBacklogs.DataSource = backlogRepository.GetBacklogs(userContext.Project.CurrentProject);
            rptBacklogs.DataBind();
        }

        protected override void RenderUserControl()
        {
            base.RenderUserControl();

            FeatureState cloakedState = UTProject.AldaVioConfiguration.Features.CloakedState;

            plhIterationRecycleBin.Visible = cloakedState.IsConfigured;

            if (!Page.IsPostBack)
            {
                InitializeSidePanelScript();
            }
        }

        protected virtual void UpdatePanels()
        {
            InitializeSidePanelScript();
            
            uppnlIterations.Update();
            ctrProjectBox.UpdatePanel();
            
            foreach (RepeaterItem item in rptBacklogs.Items)
            {
				// Each repeater item must hold a BacklogBox with id ctrIterationBox; another type
				// makes the cast throw, and a missing one makes the next line throw.
				var control = (BacklogBox)item.FindControl("ctrIterationBox");
				control.UpdatePanel();
            }
        }
        
        private void InitializeSidePanelScript()
        {
            //As this page is using an ajax updatepanel, this javascript call is dependent of the view tab.
            string initScript = string.Format("PlanningBoard.sidePanel.initialize('{0}');", userContext.View.SelectedTab);

            // With a fixed key, the script is registered once per response even if this runs
            // twice.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "initializeSidePanel", initScript, true);
        }

        private void LoadAreas()
        {
            rptAreas.DataSource = AreaRepository.FindAll(UTProject.Id);
            rptAreas.DataBind();
        }
    }
}
