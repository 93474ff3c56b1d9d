/*
 * Renders one backlog box in the planning board side panel and wires it to client script. The
 * backlog is loaded lazily by BacklogId unless a host sets Backlog, which also sets the id.
 * Pre-render takes the root backlog and decides which placeholders show. On a full request, render
 * registers the box with PlanningBoard.sidePanel.iterations and, when the iteration is expanded,
 * sends its statistics as JSON. On async postbacks render skips both, and UpdatePanel does them
 * before refreshing the update panel. The Get* helpers give the markup its CSS classes and click
 * scripts.
 */
using System;
using System.Web.UI;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Statistics;
using Pelvorix.AldaVio.Domain.Services.Serialization;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.Classes.Session;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Session;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class BacklogBox : AldaVioControl
    {
        readonly IBacklogRepository backlogRepository = ClientContainer.Instance.Resolve<IBacklogRepository>();
        readonly IBacklogCacheService backlogCacheService = ClientContainer.Instance.Resolve<IBacklogCacheService>();
        Backlog backlog;
        Backlog rootBacklog;
        protected int BacklogId { get; set; }
        /// <summary>
        /// Selected when this box's id equals the iteration id held in the project context.
        /// </summary>
        protected bool Selected { get { return BacklogId == userContext.Project.IterationId; } }
        protected bool HideShadow { get; set; }
        public Backlog Backlog
        {
            // The first read queries the repository with the current BacklogId, and later reads
            // reuse the result. Changing BacklogId afterwards does not reload it.
            get { return backlog ?? (backlog = backlogRepository.GetBacklog(userContext.Project.CurrentProject, BacklogId)); }
            // Setting the backlog also sets the id, so the scripts and the selection test use the
            // same id as the displayed backlog.
            set { backlog = value; BacklogId = value.Id; }
        }
        public Features FeaturesConfiguration { get { return userContext.Project.CurrentProject.AldaVioConfiguration.Features; } }
        public bool IsCurrentIteration { get { return BacklogId == userContext.Project.IterationId; } }
        public bool IsIterationDetailsView { get { return userContext.View.PlanningBoardIterationView.IsIterationExpanded(BacklogId); } }
        protected override void RenderUserControl()
        {
            base.RenderUserControl();
            // The client-side registration and statistics run on every full request;
            // UpdatePanel repeats them for async postbacks.
            if (ScriptManager.GetCurrent(Page).IsInAsyncPostBack) return;
            RegisterDroppableScript();
            UpdateStatistics();
        }

        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);
            // Uses the context's root backlog if present, otherwise the cache service, which loads
            // and stores it. GetSpacing reads rootBacklog, so this has to run before it.
            rootBacklog = userContext.Project.RootBacklog ?? backlogCacheService.RootBacklog;
            pnlPushPins.Visible = userContext.Favorites.ViewAllIterations;
            // Sprint details show only for backlogs with a start date.
            plhSprintDetails.Visible = Backlog.StartDate.HasValue;
            // With neither pins nor sprint details visible, the box drops its shadow, and
            // GetSelectedClass appends noShadow.
            HideShadow = !pnlPushPins.Visible && !plhSprintDetails.Visible;
        }
        void UpdateStatistics()
        {
            // Statistics are computed and sent only for an iteration expanded to its details view.
            if(IsIterationDetailsView)
            {
                var statisticsService = ClientContainer.Instance.Resolve<IStatisticsService>();
                var iterationStatistics = statisticsService.CalculateFor(userContext.Project.CurrentProject, BacklogId);
                var jsonSerializer = ClientContainer.Instance.Resolve<JsonSerializationService>();
                var jsonIterationStatistics = jsonSerializer.Serialize(new IterationStatisticsDto(iterationStatistics, FeaturesConfiguration));
                // For BacklogId 42 this gives getById(42).loadIterationDetails(...), with the
                // serialized DTO inlined as a JavaScript object literal.
                var jsScript = string.Format(@"PlanningBoard.sidePanel.iterations.getById({0}).loadIterationDetails({1});", BacklogId, jsonIterationStatistics);
                // The key includes ClientID, so each box registers its own script. A repeated key
                // in the same request is registered only once.
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), ClientID + "RegisterLoadStatistics", jsScript, true);
            }
        
    }

        public void UpdatePanel()
        {
            // Render skips script registration on async postbacks, so it is done here instead. On
            // a full request render has already done it.
            if(ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
            {
                RegisterDroppableScript();
                UpdateStatistics();
            }
            upnlIterationBox.Update();
        }

        protected void RegisterDroppableScript()
        {
            var jsScript = string.Format(@"PlanningBoard.sidePanel.iterations.add({0});", BacklogId);
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), ClientID + "RegisterDroppableScript", jsScript, true);
        }

        /// <summary>
        /// Example: a selected box with its shadow hidden gets "selected noShadow", and an
        /// unselected one with a shadow gets "notSelected".
        /// </summary>
        protected string GetSelectedClass()
        {
            return (Selected ? "selected" : "notSelected") + (HideShadow ? " noShadow" : string.Empty);
        }

        protected string GetCommitClickHandler()
        {
            return string.Format("PlanningBoard.sidePanel.iterations.getById({0}).commit();", Backlog.Id);
        }

        protected string GetFavoriteSpacer()
        {
            var spacer = string.Empty;
            // Depends on visibility set in pre-render, so it is only meaningful after
            // PreRenderUserControl.
            if (plhSprintDetails.Visible)
            {
                spacer = "bumpedPushPin";
            }

            return spacer;
        }

        protected string GetSelectBacklogScript()
        {
            // An already selected box gets no click script.
            return !Selected ? string.Format(@"PlanningBoard.sidePanel.iterations.getById({0}).selectIteration();", BacklogId) : "";
        }

        protected string GetSpacing()
        {
            // Indentation relative to the root. Example: a root at level 1 and a backlog at level
            // 3 give child_lvl1, while a direct child of the root gives child_lvl0.
            return string.Format("child_lvl{0}", Backlog.Level - (rootBacklog.Level + 1));
        }
    }
}
