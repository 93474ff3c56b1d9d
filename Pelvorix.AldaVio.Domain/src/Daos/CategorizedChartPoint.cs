namespace Pelvorix.AldaVio.Domain.Daos
{
    /// <summary>
    /// Value is null for a category with no value, such as a day still to come.
    /// </summary>
    public class CategorizedChartPoint
    {
        public double? Value { get; set; }

        public string Detail { get; set; }
    }
}
