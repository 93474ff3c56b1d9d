/*
 * Binds a list of backlog items to a repeater of cards, and exposes the user's card view type for
 * the markup.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Classes;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public class WarningZone : AldaVioControl
    {
        protected Repeater rptCards;

        public int ParentId { get; set; }

        protected CardViewType ViewType
        {
            // The view type is read from the user settings on every access.
            get { return userContext.UserSettings.CardView; }
        }

        public List<IBacklogItem> BacklogItems { get; set; }

        /// <summary>
        /// BacklogItems has to be set before this call, since binding uses whatever list is present
        /// at that moment.
        /// </summary>
        public void LoadCards()
        {
            rptCards.DataSource = BacklogItems;
            rptCards.DataBind();
        }
    }
}
