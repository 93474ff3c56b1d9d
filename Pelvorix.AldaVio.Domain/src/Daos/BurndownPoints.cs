/*
 * Turns a date-to-value map into burndown points, pairing each recorded value with an ideal line.
 * The line falls in equal steps from the largest recorded value to zero, following the order in
 * which the dictionary enumerates its entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Daos
{
    public class BurndownPoints : List<BurndownPoint>
    {
        public BurndownPoints()
        {
        }

        public BurndownPoints(Dictionary<DateTime, double?> data)
        {
            // At least two entries are needed because count, one less than the entry total, is the
            // divisor for the ideal line.
            if (data.Count <= 1) throw new InvalidOperationException(Properties.Resources.ReportInvalidDate);
            var i = 0;
            var maxRemaining = GetMaxRemaining(data);
            var count = data.Count - 1;

            foreach (var entry in data)
            {
                Add(new BurndownPoint
                {
                    Date = entry.Key,
                    Value = entry.Value,
                    IdealTrendValue = GetIdealTrendValue(maxRemaining, count, i),
                });
                i++;
            }
        }

        private static double GetIdealTrendValue(double maxRemaining, int count, int index)
        {
            // Example: maxRemaining 30 over four entries (count 3) gives 30, 20, 10 and 0 for
            // indexes 0 to 3.
            return maxRemaining * (count - index) / count;
        }

        private static double GetMaxRemaining(Dictionary<DateTime, double?> data)
        {
            // With no recorded values the ideal line stays flat at zero, because Max would throw
            // on an empty sequence.
            if (!data.Values.Any(v => v.HasValue)) return 0;

            return data.Values.Where(p => p.HasValue).Max(p => p.Value);
        }
    }
}
