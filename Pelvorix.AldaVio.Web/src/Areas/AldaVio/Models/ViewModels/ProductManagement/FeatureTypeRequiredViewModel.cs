using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement
{
    /// <summary>
    /// The choice of the work item type that features are made of, and the base type of a new one.
    /// </summary>
    public class FeatureTypeRequiredViewModel
    {
        public List<SelectListItem> WorkItemTypes { get; set; }

        public string SelectedWorkItemType { get; set; }

        public string FeatureTypeName { get; set; }

        public string SelectedBaseType { get; set; }

        public List<SelectListItem> AvailableBaseTypes { get; set; }

        public LicensingViewModel LicensingViewModel { get; set; }
    }
}
