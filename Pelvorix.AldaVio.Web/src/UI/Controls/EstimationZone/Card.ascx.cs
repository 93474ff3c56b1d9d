/*
 * Estimation-zone user control whose only added member is a settable card view model.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard;

namespace Pelvorix.AldaVio.Web.UI.Controls.EstimationZone
{
    public class Card : AldaVioControl
    {
        public CardViewModel CardViewModel { get; set; }
    }
}
