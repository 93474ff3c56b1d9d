/*
 * Produces evenly spaced long values strictly inside a start and end value, used to hand out ranks
 * between two neighbouring ranks.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Ranking
{
    public class Range
    {
        private readonly long startingValue;
        private readonly long endingValue;

        public Range(long startingValue, long endingValue)
        {
            this.startingValue = startingValue;
            this.endingValue = endingValue;
        }

        public IEnumerable<long> Split(int numberOfIntervals)
        {
            // With n values there are n + 1 gaps: start 0, end 3000000 and n = 2 give size 1000000
            // and yield 1000000 and 2000000. Integer division truncates, so a gap narrower than n
            // + 1 gives size 0 and every value equals start.
            long intervalSize = (endingValue - startingValue) / (numberOfIntervals + 1);
            for (int intervalNumber = 1; intervalNumber <= numberOfIntervals; intervalNumber++)
            {
                long offset = intervalSize * intervalNumber;
                yield return startingValue + offset;
            }
        }
    }
}
