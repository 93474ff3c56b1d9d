/*
 * Carries dashboard velocity chart data: a subtitle plus a list of points, each with an iteration
 * path, a label, a value and an Average figure.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
    public class VelocityChartViewModel
    {
        public string Subtitle { get; set; }
        public List<VelocityChartPointViewModel> Points { get; set; }
    }

    public class VelocityChartPointViewModel
    {
        public string IterationPath { get; set; }
        public string Label { get; set; }
        public double Value { get; set; }
        public double Average { get; set; }
    } 
}
