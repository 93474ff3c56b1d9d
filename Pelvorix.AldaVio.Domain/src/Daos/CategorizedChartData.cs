using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Daos
{
    /// <summary>
    /// Chart data by category: each serie holds one point per category, in category order.
    /// Categories are dates for burndowns and iteration names for velocity.
    /// </summary>
    public class CategorizedChartData
    {
        public IList<object> Categories { get; set; } = new List<object>();

        public List<Serie> Series { get; set; } = new List<Serie>();
    }
}
