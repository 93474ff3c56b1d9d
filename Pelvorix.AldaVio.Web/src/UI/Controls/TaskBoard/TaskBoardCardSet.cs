/*
 * Task board control that binds BacklogItems to the rptCards repeater at pre-render. It also
 * exposes ParentId and the user's CardView setting as properties.
 */
using Pelvorix.AldaVio.Domain.Models;
using System;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public class TaskBoardCardSet : AldaVioControl
    {
        protected Repeater rptCards;

        public int ParentId { get; set; }

        public BacklogItems BacklogItems { get; set; }

        protected CardViewType ViewType { get { return userContext.UserSettings.CardView; } }

        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);

            // Binding at pre-render means BacklogItems must be assigned before pre-render.
            rptCards.DataSource = BacklogItems;
            rptCards.DataBind();
        }
    }
}
