/*
 * Holds the paged 0.0 list and the effort-keyed card lists that CardPresenter builds.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Classes.Models.ViewModels.EstimationZone
{
    public class EstimationZoneViewModel
    {
        public PageViewModel BacklogItems { get; set; }
        public Dictionary<double, IEnumerable<CardViewModel>> EstimationZoneItems { get; set; }
    }
}
