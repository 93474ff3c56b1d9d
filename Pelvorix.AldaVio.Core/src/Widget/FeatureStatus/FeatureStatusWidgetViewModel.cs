using System.Collections.Generic;

namespace Pelvorix.AldaVio.Core.Widget.FeatureStatus
{
    public class FeatureStatusWidgetViewModel
    {
        /// <summary>
        /// Items starts as an empty list, so an unfilled model renders no rows instead of holding
        /// null.
        /// </summary>
        public FeatureStatusWidgetViewModel()
        {
            Items = new List<FeatureStatusItem>();
        }

        public List<FeatureStatusItem> Items { get; set; }

        public bool ShowTargetDate { get; set; }
    }
}
