/*
 * One point of a burndown chart, holding a date, its remaining value and its ideal-trend value.
 */
using System;

namespace Pelvorix.AldaVio.Domain.Daos
{
    public class BurndownPoint
    {
        public DateTime Date { get; set; }
        public double? Value { get; set; } 
        public double? IdealTrendValue { get; set; }
    }
}
