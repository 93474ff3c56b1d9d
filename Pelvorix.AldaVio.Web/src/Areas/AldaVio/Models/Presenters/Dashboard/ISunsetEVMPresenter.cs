/*
 * Builds the sunset EVM view model from a graph model and a backlog.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface ISunsetEVMPresenter
    {
        SunsetEVMViewModel GetSunsetEVMViewModel(SunsetEVMGraphModel sunsetEVMGraphModel, Backlog backlog);
    }
}
