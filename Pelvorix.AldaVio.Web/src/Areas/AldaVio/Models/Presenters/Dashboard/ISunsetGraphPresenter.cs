/*
 * Builds the sunset graph view model from planned backlog points, a backlog and an area.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.SunsetGraph;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface ISunsetGraphPresenter
    {
        SunsetGraphViewModel GetSunsetGraphViewModel(List<SunsetGraphPlannedBacklogPoint> points, Backlog backlog, Area area);
    }
}
