using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared
{
    /// <summary>
    /// The licence notice of a page: the feature whose licence message the client script asks for.
    /// </summary>
    public class LicensingViewModel : IClientViewModel
    {
        public string FeatureId { get; set; }

        /// <summary>
        /// The feature's licence message, empty when there is none.
        /// </summary>
        public string Message { get; set; }

        public ClientContext ToClientContext()
        {
            var urlHelper = UrlHelperFactory.GetUrlHelper();

            return new ClientContext
            {
                Model = FeatureId,
                Actions = new Dictionary<string, string>
                {
                    {"GetMessage", urlHelper.Action("GetMessage", "About")},
                    {"GetMessageOnly", urlHelper.Action("GetMessageOnly", "About")},
                    {"SaveLicense", urlHelper.Action("SaveLicense", "About")},
                    {"TakeOver", urlHelper.Action("TakeOver", "About")}
                }
            };
        }
    }
}
