/*
 * Turns a date-to-remaining-work series into chart points. Each point has a date label, the
 * recorded value and an ideal trend value. The trend falls in a straight line from the largest
 * recorded value to zero at the last date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Daos
{
  public class Points : List<Point>
  {
    public Points()
    {
    }

    public Points(Dictionary<DateTime, double?> data)
    {
      // At least two dates are needed because count (entries minus one) is the divisor in
      // GetIdealTrendValue.
      if (data.Count <= 1)
      {
        throw new SprintDateRangeException();
      }
      var i = 0;
      var maxRemaining = GetMaxRemaining(data);
      var count = data.Count - 1;

      foreach (var point in data)
      {
        // Points follow the dictionary's enumeration order, and index i places each point on the
        // trend line.
        this.Add(new Point { Date = point.Key.ToString("[dd MMM]"), Value = point.Value, IdealTrendValue = GetIdealTrendValue(maxRemaining, count, i) });
        i++;
      }
    }

    //Calculates the ideal work remaining if the work was done in a linear way during the sprint.
    private double GetIdealTrendValue(double maxRemaining, int count, int index)
    {
      // With maxRemaining 10 and count 4, index 1 gives 10 * 3 / 4 = 7.5, and index 4 gives 0.
      return maxRemaining * (count - index) / count;
    }

    private double GetMaxRemaining(Dictionary<DateTime, double?> data)
    {
      // When every value is null, the maximum is 0 and the whole trend line lies at zero.
      if (!data.Values.Any(v => v.HasValue))
      {
        return 0;
      }

      return data.Values.Where(p => p.HasValue).Max(p => p.Value);
    }
  }
}
