/*
 * Turns categorized chart data into one chart series and is visible only inside this assembly.
 */
using Pelvorix.AldaVio.Domain.Daos;

namespace Pelvorix.AldaVio.Domain.Services.BurndownChart
{
    internal interface IChartSerieGenerator
    {
        Serie GenerateSerie(CategorizedChartData categorizedChartData);
    }
}
