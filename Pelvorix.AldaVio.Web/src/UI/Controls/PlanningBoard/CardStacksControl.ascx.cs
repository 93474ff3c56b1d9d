/*
 * Groups the host page's backlog items into stacks and binds those stacks to a repeater just
 * before rendering.
 */
using Pelvorix.AldaVio.Domain.Pagination;
using System;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Web.UI.Pages;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class CardStacksControl : AldaVioControl
    {
        protected Repeater rptPagesCardSet;

        private ICardStackContainer PageBase
        {
            get
            {
                // The control only works on pages that implement ICardStackContainer; on any other
                // page the cast throws.
                return (ICardStackContainer)Page;
            }
        }

        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);
            // The size of each stack comes from the user's CardsPerStack setting.
            CardStacks cardStacks = new CardStacks(PageBase.GetBacklogItems(), userContext.UserSettings.CardsPerStack);
            this.DataBind();
            this.rptPagesCardSet.DataSource = cardStacks;
            this.rptPagesCardSet.DataBind();
        }
    }
}
