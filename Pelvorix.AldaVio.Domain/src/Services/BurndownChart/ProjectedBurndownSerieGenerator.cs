using System;
using System.Linq;
using Pelvorix.AldaVio.Domain.Daos;

namespace Pelvorix.AldaVio.Domain.Services.BurndownChart
{
    /// <summary>
    /// The "projection" serie continues the pace of the "burndown" serie: a straight line through
    /// its value on the given first day and its last known value, carried on to the end of the
    /// chart and stopped at zero. Days before the first day have no value.
    /// </summary>
    public class ProjectedBurndownSerieGenerator : IChartSerieGenerator
    {
        private readonly int firstDayIndex;

        public ProjectedBurndownSerieGenerator(int firstDayIndex)
        {
            this.firstDayIndex = firstDayIndex;
        }

        /// <summary>
        /// No points when there is no burndown serie, when the first day has no value, or when no
        /// later day has one, since a pace needs two days.
        /// </summary>
        public Serie GenerateSerie(CategorizedChartData categorizedChartData)
        {
            var projection = new Serie { Id = "projection" };
            Serie burndown = categorizedChartData.Series.FirstOrDefault(s => s.Id == "burndown");
            if (burndown == null || firstDayIndex >= burndown.Points.Count || !burndown.Points[firstDayIndex].Value.HasValue)
                return projection;

            int lastKnownIndex = burndown.Points.FindLastIndex(p => p.Value.HasValue);
            if (lastKnownIndex <= firstDayIndex)
                return projection;

            double firstValue = burndown.Points[firstDayIndex].Value.Value;
            double pace = (burndown.Points[lastKnownIndex].Value.Value - firstValue) / (lastKnownIndex - firstDayIndex);
            for (int index = 0; index < burndown.Points.Count; index++)
            {
                double? value = index < firstDayIndex ? (double?)null : Math.Max(0, firstValue + pace * (index - firstDayIndex));
                projection.Points.Add(new CategorizedChartPoint { Value = value });
            }

            return projection;
        }
    }
}
