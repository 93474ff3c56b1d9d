using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Daos
{
    /// <summary>
    /// One line of a categorized chart; the id names it, e.g. "burndown", "ideal" or "projection".
    /// </summary>
    public class Serie
    {
        public string Id { get; set; }

        public List<CategorizedChartPoint> Points { get; set; } = new List<CategorizedChartPoint>();
    }
}
