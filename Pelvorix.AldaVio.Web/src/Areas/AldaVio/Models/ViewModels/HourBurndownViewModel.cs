using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels
{
    /// <summary>
    /// Hour burndown of one iteration and area, with the legends of its two lines.
    /// </summary>
    public class HourBurndownViewModel
    {
        public string HoursRemainingLegend { get; set; }

        public string IdealTrendLegend { get; set; }

        public string IterationName { get; set; }

        public string AreaName { get; set; }

        public List<BurndownPointViewModel> Points { get; set; }
    }
}
