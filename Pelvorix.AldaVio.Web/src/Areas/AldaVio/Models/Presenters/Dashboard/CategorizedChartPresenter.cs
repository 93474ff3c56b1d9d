/*
 * Turns CategorizedChartData into a CategorizedChartViewModel. Each serie passes through
 * ConvertSeriesToViewModel and the categories through ConvertCategoriesToViewModel. Both are
 * protected virtual, so a subclass can reshape series or categories while this method keeps the
 * order of the steps. Input with no series is rejected with an exception and never produces an
 * empty chart.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    using System.Collections.Generic;

    using global::Pelvorix.AldaVio.Domain.Daos;
    using global::Pelvorix.AldaVio.Domain.Properties;
    using global::Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

    public class CategorizedChartPresenter : ICategorizedChartPresenter
    {
        /// <returns>The Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard.CategorizedChartViewModel.</returns>
        /// <param name="categorizedCharData">The category chart data.</param>
        public CategorizedChartViewModel GetCategorizedChartViewModel(CategorizedChartData categorizedCharData)
        {
            // An empty series collection throws InvalidOperationException with the NoBurndownData
            // message before any conversion starts.
            if (categorizedCharData.Series.Count == 0)
            {
                throw new System.InvalidOperationException(Resources.NoBurndownData);
            }

            var viewModel = new CategorizedChartViewModel();

            // Series are added in the order they are enumerated, so the series order is kept.
            foreach (var serie in categorizedCharData.Series)
            {
                viewModel.Series.Add(this.ConvertSeriesToViewModel(serie));
            }

            // The cast requires Categories to be a List<object> at runtime; any other type throws
            // InvalidCastException.
            viewModel.Categories = this.ConvertCategoriesToViewModel((List<object>)categorizedCharData.Categories);
            return viewModel;
        }

        protected virtual List<object> ConvertCategoriesToViewModel(List<object> categories)
        {
            // By default the same list instance is passed through, so the view model shares it
            // with the input data.
            return categories;
        }

        protected virtual SerieViewModel ConvertSeriesToViewModel(Serie serie)
        {
            // Copies only the Id; the points are converted by the static helper below.
            var serieViewModel = new SerieViewModel { Id = serie.Id };
            serieViewModel.Points = ConvertPointsToViewModel(serie.Points);
            return serieViewModel;
        }

        private static List<CategorizedChartPointViewModel> ConvertPointsToViewModel(List<CategorizedChartPoint> points)
        {
            var result = new List<CategorizedChartPointViewModel>();
            foreach (var point in points)
            {
                // Copies Detail and Value into a new list, one view-model point per input point,
                // in the same order.
                result.Add(new CategorizedChartPointViewModel { Detail = point.Detail, Value = point.Value });
            }

            return result;
        }
    }
}
