using Pelvorix.AldaVio.Web.Classes.Models.ViewModels.EstimationZone;

namespace Pelvorix.AldaVio.Web.UI.Controls.EstimationZone
{
    /// <summary>
    /// Estimation card control that only carries its view model.
    /// </summary>
    public class Card : AldaVioControl
    {
        public CardViewModel CardViewModel { get; set; }
    }
}
