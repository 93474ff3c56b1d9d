/*
 * Declares one method that builds the product management toolbar view model.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductManagement
{
    public interface IToolbarPresenter
    {
        ToolbarViewModel GetToolbarViewModel();
    }
}
