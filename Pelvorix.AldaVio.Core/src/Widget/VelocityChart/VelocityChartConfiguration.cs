namespace Pelvorix.AldaVio.Core.Widget.VelocityChart
{
    public class VelocityChartConfiguration : WidgetConfiguration
    {
        /// <summary>
        /// The chosen iteration ids, comma-separated, e.g. "12,15,18".
        /// </summary>
        public string Iterations { get; set; }
    }
}
