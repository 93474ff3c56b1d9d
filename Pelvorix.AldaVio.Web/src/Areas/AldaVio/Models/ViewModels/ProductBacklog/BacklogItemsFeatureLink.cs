using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
    /// <summary>
    /// A feature and the ids of the backlog items linked to it.
    /// </summary>
    public class BacklogItemsFeatureLink
    {
        public string FeatureTitle { get; set; }
        public int FeatureId { get; set; }
        public IEnumerable<int> BacklogItemIds { get; set; }
    }
}
