/*
 * Fills in the optimistic and pessimistic trend values of an ordered list of sunset graph points,
 * in place. Past points take their completed total. Each later point extends the previous point's
 * trend by the average velocity times a coefficient chosen by the point's list position. The
 * current point is never allowed below what is already done.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Services.SunsetGraph
{
    internal class SunsetGraphProjection
    {
        public static void CalculateTrends(IList<SunsetGraphPlannedBacklogPoint> points)
        {
            double previousOptimisticTrend = 0;
            double previousPessimisticTrend = 0;

            double averageVelocity = CalculateAverageVelocity(points);

            foreach (var point in points)
            {
                if (point.Backlog.IsPast())
                {
                    // Update the past user stories points
                    point.OptimisticTrend = point.TotalDone;
                    point.PessimisticTrend = point.TotalDone;
                }
                else
                {
                    // Example: with an average velocity of 10, a previous optimistic trend of 30
                    // and index 4, the result is 30 + 10 * 1.1 = 41; the pessimistic trend from 30
                    // is 30 + 10 * 0.9 = 39.
                    point.OptimisticTrend = previousOptimisticTrend + averageVelocity * FindOptimisticCoefficient(points.IndexOf(point));
                    point.PessimisticTrend = previousPessimisticTrend + averageVelocity * FindPessimisticCoefficient(points.IndexOf(point));

                    // Check if current backlog, in this case the values are updated with the current data
                    if (point.Backlog.IsCurrent())
                    {
                        // The projection may fall short of the actual completed work on the
                        // current backlog, so both lines are raised to TotalDone.
                        if (point.OptimisticTrend < point.TotalDone)
                            point.OptimisticTrend = point.TotalDone;

                        if (point.PessimisticTrend < point.TotalDone)
                            point.PessimisticTrend = point.TotalDone;
                    }
                }

                // The next point builds on this point's final values, including any clamping
                // applied above.
                previousOptimisticTrend = point.OptimisticTrend;
                previousPessimisticTrend = point.PessimisticTrend;
            }
        }

        private static double CalculateAverageVelocity(IEnumerable<SunsetGraphPlannedBacklogPoint> points)
        {
            var pastPoints = points.Where(p => p.Backlog.IsPast()).ToList();
            if (pastPoints.Count == 0)
                return 0;

            // Divides the last past point's TotalDone by the number of past points. For example,
            // three past points ending at 45 give a velocity of 15. With no past points the
            // velocity is 0, so future trends stay flat.
            return pastPoints.Last().TotalDone / pastPoints.Count;
        }

        /// <summary>
        /// Coefficients depend on list position. Index 0 gives 1, indexes 1 to 3 give 1.6, 1.25 and
        /// 1.15, and every later index gives 1.1.
        /// </summary>
        private static double FindOptimisticCoefficient(int index)
        {
            if (index == 0)
                return 1;

            if (index == 1)
                return 1.6;

            if (index == 2)
                return 1.25;

            if (index == 3)
                return 1.15;

            return 1.1;
        }

        /// <summary>
        /// Index 0 gives 1, indexes 1 to 3 give 0.6, 0.8 and 0.85, and every later index gives 0.9.
        /// </summary>
        private static double FindPessimisticCoefficient(int index)
        {
            if (index == 0)
                return 1;

            if (index == 1)
                return 0.6;

            if (index == 2)
                return 0.8;

            if (index == 3)
                return 0.85;

            return 0.9;
        }
    }
}
