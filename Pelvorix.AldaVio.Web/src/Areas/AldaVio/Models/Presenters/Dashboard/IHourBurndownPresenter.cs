/*
 * Contract that turns burndown points, an iteration name and an area name into an hour burndown
 * view model.
 */
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface IHourBurndownPresenter
    {
        HourBurndownViewModel GetHourBurndownViewModel( BurndownPoints burndownPoints, string iterationName, string areaName );
    }
}
