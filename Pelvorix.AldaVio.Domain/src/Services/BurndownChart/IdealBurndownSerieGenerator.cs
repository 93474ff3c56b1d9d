using System.Linq;
using Pelvorix.AldaVio.Domain.Daos;

namespace Pelvorix.AldaVio.Domain.Services.BurndownChart
{
    /// <summary>
    /// The "ideal" serie falls linearly from the highest value of the "burndown" serie to zero on
    /// the last category. Without a burndown serie it has no points.
    /// </summary>
    public class IdealBurndownSerieGenerator : IChartSerieGenerator
    {
        public Serie GenerateSerie(CategorizedChartData categorizedChartData)
        {
            var ideal = new Serie { Id = "ideal" };
            Serie burndown = categorizedChartData.Series.FirstOrDefault(s => s.Id == "burndown");
            if (burndown == null)
                return ideal;

            // With no value at all the line is flat at zero.
            double maxRemaining = burndown.Points.Where(p => p.Value.HasValue).Select(p => p.Value.Value).DefaultIfEmpty(0).Max();
            int lastIndex = burndown.Points.Count - 1;
            for (int index = 0; index <= lastIndex; index++)
            {
                // Example: 40 over five days gives 40, 30, 20, 10 and 0; a single day keeps 40.
                double value = lastIndex == 0 ? maxRemaining : maxRemaining * (lastIndex - index) / lastIndex;
                ideal.Points.Add(new CategorizedChartPoint { Value = value });
            }

            return ideal;
        }
    }
}
