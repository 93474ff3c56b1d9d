/*
 * Turns a non-empty series of burndown points into the view model for the hour burndown chart,
 * adding the localized legend texts and the iteration and area names passed in. Each domain point
 * becomes one view-model point in the same order, with its date turned into a short date string in
 * the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;
using Resources=Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public class HourBurndownPresenter : IHourBurndownPresenter
    {
        public HourBurndownViewModel GetHourBurndownViewModel( BurndownPoints burndownPoints, string iterationName, String areaName )
        {
            // An empty series is an error, not an empty chart: callers get
            // InvalidOperationException with the NoBurndownData text.
            if (burndownPoints.Count == 0)
            {
                throw new InvalidOperationException(Resources.NoBurndownData);
            }

            // The points are copied into a new List here, so the Select runs once now instead of
            // each time the view enumerates Points.
            var viewModel = new HourBurndownViewModel
                        {
                            HoursRemainingLegend = Resources.HoursRemaining,
                            IdealTrendLegend = Resources.BurndownIdealTrend,
                            IterationName = iterationName,
                            AreaName = areaName,
                            Points = new List<BurndownPointViewModel>( burndownPoints.Select( ConvertPointToViewModel ) )
                        };

            return viewModel;
        }

        private static BurndownPointViewModel ConvertPointToViewModel( BurndownPoint burndownPoint )
        {
            // Value and IdealTrend pass through unchanged, so only the date changes form. Two
            // points on the same day give two entries with the same date text.
            return new BurndownPointViewModel
            {
                Date = burndownPoint.Date.ToShortDateString(),
                Value = burndownPoint.Value,
                IdealTrend = burndownPoint.IdealTrendValue
            };
        }
    }
}
