/*
 * Builds the sunset CCF view model from a list of points and a backlog.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface ISunsetCCFPresenter
    {
        SunsetCCFViewModel GetSunsetCCFViewModel(IList<SunsetCCFPoint> points, Backlog backlog);
    }
}
