namespace Pelvorix.AldaVio.Domain.Models
{
    /// <summary>
    /// One sprint of the sunset chart, with its three percentages as computed by the service.
    /// </summary>
    public class SunsetCCFPoint
    {
        public string IterationName { get; set; }
        public double CompletedSprintsPercentage { get; set; }
        public double BacklogCompletedPercentage { get; set; }
        public double ConsumedBudgetPercentage { get; set; }
    }
}
