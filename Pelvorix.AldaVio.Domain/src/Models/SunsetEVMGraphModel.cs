/*
 * Plain data holder for budget figures, planned and earned value, and cost and schedule
 * performance indices, with no logic.
 */
namespace Pelvorix.AldaVio.Domain.Models
{
    public class SunsetEVMGraphModel
    {
        public double BudgetUsed { get; set; }
        public double TotalBudget { get; set; }
        public double PlannedValue { get; set; }
        public double EarnedValue { get; set; }
        public double CostPerformanceIndex { get; set; }
        public double SchedulePerformanceIndex { get; set; }
    }
}
