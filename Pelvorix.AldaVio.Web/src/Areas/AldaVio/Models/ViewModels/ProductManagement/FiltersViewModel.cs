using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement
{
    /// <summary>
    /// The feature states offered by the state filter.
    /// </summary>
    public class FiltersViewModel
    {
        public List<StateViewModel> States { get; set; }
    }
}
