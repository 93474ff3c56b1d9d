/*
 * Quick-add panel for the planning board. Before render it binds the project's visible work item
 * types to a drop-down. It also shows one blank, non-sortable template card per type, each built
 * as a backlog item in the user's current iteration and area with rank 0.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Classes.Presenters;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class NewWorkItem : AldaVioControl
    {
        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);

            var visibleWorkItemTypes = userContext.Project.CurrentProject.GetVisibleWorkItemTypes();
            workItemTypes.DataSource = visibleWorkItemTypes;
            workItemTypes.DataBind();
            
            // One item is created per visible type, so the cards follow the same type order as the
            // drop-down.
            var backlogItems = new BacklogItems(visibleWorkItemTypes.Select(CreateBacklogItem));
            newWorkItems.PlanningBoardCards = new PlanningBoardCardPresenter(backlogItems).GetCardsPresentation();
            newWorkItems.IsSortable = false;
        }

        /// <summary>
        /// Used by the markup to hide the panel through an inline style when the user's quick-add
        /// state is off, and to show it otherwise.
        /// </summary>
        protected string GetVisibleStyle()
        {
            if (!userContext.View.QuickAddVisibleState)
                return "display:none;";

            return string.Empty;
        }

        private IBacklogItem CreateBacklogItem(string workItemType)
        {
            var backlogItem = userContext.Project.CurrentProject.CreateBacklogItem(workItemType);

            // Title and AssignedTo are set to empty strings rather than left unset, so the card
            // presenter renders a blank card.
            backlogItem.Title = string.Empty;
            backlogItem.IterationId = userContext.Project.IterationId;
            backlogItem.AreaId = userContext.Project.AreaId;
            backlogItem.AssignedTo = String.Empty;
            backlogItem.Rank = 0;

            return backlogItem;
        }
    }
}
