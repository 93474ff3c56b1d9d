/*
 * Estimation zone control that binds CardViewModels to the cardLoader repeater on every render.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace Pelvorix.AldaVio.Web.UI.Controls.EstimationZone {
    public class Cards : AldaVioControl {

        protected Repeater cardLoader;

        public IEnumerable<CardViewModel> CardViewModels { get; set; }

        protected override void RenderUserControl() {
            base.RenderUserControl();
            // Binding happens at render, so CardViewModels must be assigned before then.
            cardLoader.DataSource = CardViewModels;
            cardLoader.DataBind();
        }

    }
}
