/*
 * Data for a burndown chart: title, subtitle, legend labels, units, and a list of points. Each
 * point has a date string and nullable actual and ideal values.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels
{
    public class BurndownPointViewModel
    {
        public string Date { get; set; }

        /// <summary>
        /// Both values are nullable, so a point may lack either the actual value or the ideal
        /// value.
        /// </summary>
        public double? Value { get; set; }

        public double? IdealTrend { get; set; }
    }

    public class BurndownViewModel
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string ActualTrendLegend { get; set; }

        public string IdealTrendLegend { get; set; }

        public string Units { get; set; }

        public List<BurndownPointViewModel> Points { get; set; }

        public BurndownViewModel()
        {
            // Points starts empty so callers can add to it without a null check.
            Points = new List<BurndownPointViewModel>();
        }
    }
}
