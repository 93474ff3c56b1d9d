/*
 * One velocity chart entry for an iteration path, holding its value, an average, a display label
 * and the related backlog.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Daos
{
    public class VelocityChartPoint
    {
        public string IterationPath { get; set; }
        public double Value { get; set; } 
        public double Average { get; set; } 
        public string Label { get; set; } 
        public Backlog Backlog { get; set; }
    }
}
